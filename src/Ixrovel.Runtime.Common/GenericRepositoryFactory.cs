using System;
using System.Configuration;
using Ixrovel.Runtime.Sitka.ServiceAgent;
using Ixrovel.Runtime.Sitka.ServiceAgent.Entities;
using Ixrovel.Runtime.Sitka.ServiceAgent.EntityMappers;

namespace Ixrovel.Runtime.Common
{
    /// <summary>
    /// The metadata container is named by the setting AllemexContainerKey, a tenant's data container by the tenant id
    /// </summary>
    public class GenericRepositoryFactory : IRepositoryFactory
    {
        /// <summary>
        /// Each read builds a new repository with its own proxy, so every caller disposes what it
        /// gets.
        /// </summary>
        public Repository<GenericExtensibleEntity> MetadataRepository
        {
            get
            {
                return new Repository<GenericExtensibleEntity>(ConfigurationManager.AppSettings["AllemexContainerKey"], new GenericExtensibleEntityMapper());
            }
        }

        /// <summary>
        /// The container id is the tenant Guid in default text form, lowercase hex with hyphens in
        /// groups of 8-4-4-4-12.
        /// </summary>
        public Repository<GenericExtensibleEntity> GetDataRepository(Guid tenantId)
        {
            return new Repository<GenericExtensibleEntity>(tenantId.ToString(), new GenericExtensibleEntityMapper());
        }
    }
}
