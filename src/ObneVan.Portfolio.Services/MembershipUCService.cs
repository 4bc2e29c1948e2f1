/*
 * Creates an applicant member named user@alias, for example jo@north, so the same user name can
 * exist in each tenant.
 */
using System.Web.Security;
using ObneVan.Portfolio.Contract;

namespace ObneVan.Portfolio.Services
{
    public class MembershipUCService : IMembershipUC
    {
        public void CreateApplicant(string tenantAlias, string username, string password, string email)
        {
            Membership.CreateUser(username + "@" + tenantAlias, password, email);
        }
    }
}
