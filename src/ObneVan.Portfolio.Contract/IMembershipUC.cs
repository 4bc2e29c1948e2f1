/*
 * Declares a WCF service contract whose one operation registers an applicant under a tenant alias.
 */
using System.ServiceModel;

namespace ObneVan.Portfolio.Contract
{
    [ServiceContract]
    public interface IMembershipUC
    {
        [OperationContract]
        void CreateApplicant(string tenantAlias, string username, string password, string email);
    }
}
