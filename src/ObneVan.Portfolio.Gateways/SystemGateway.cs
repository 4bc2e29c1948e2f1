using System;
using System.Globalization;
using Ixrovel.Runtime.Common;
using Ixrovel.Runtime.DataModel.Sitka.Constants;
using Ixrovel.Runtime.Sitka.ServiceAgent;
using Ixrovel.Runtime.Sitka.ServiceAgent.Entities;

namespace ObneVan.Portfolio.Gateways
{
    public static class SystemGateway
    {
        /// <summary>
        /// The id of the tenant whose alias is given, Guid.Empty when there is none
        /// </summary>
        public static Guid GetTenantId(string alias)
        {
            // A quote would end the query's string literal and change the query
            if (alias != null && alias.IndexOf('"') >= 0)
            {
                return Guid.Empty;
            }
            // A null alias passes the check above and is formatted as an empty string.
            string query = string.Format(CultureInfo.InvariantCulture, SitkaMetadataQueries.GetTenantByAlias, alias);
            using (Repository<GenericExtensibleEntity> repository = new GenericRepositoryFactory().MetadataRepository)
            {
                foreach (GenericExtensibleEntity tenant in repository.Search(query))
                {
                    // Only the first match counts; the using block still disposes the repository
                    // on this return.
                    return tenant.Id;
                }
            }
            return Guid.Empty;
        }
    }
}
