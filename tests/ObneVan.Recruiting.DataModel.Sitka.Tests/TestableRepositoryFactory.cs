/*
 * Supplies repositories for tests. Each factory owns a metadata container whose name is built from
 * the time the factory was created, and the constructor creates that container. The tenant data
 * container is named after the tenant GUID and is created or deleted only when the caller asks.
 * Each repository access returns a new repository bound to a container name and using the generic
 * entity mapper.
 */
using System;
using Ixrovel.Runtime.Common;
using Ixrovel.Runtime.Sitka.ServiceAgent.Entities;
using Ixrovel.Runtime.Sitka.ServiceAgent.Managers;
using Ixrovel.Runtime.Sitka.ServiceAgent.EntityMappers;
using Ixrovel.Runtime.Sitka.ServiceAgent;

namespace ObneVan.Recruiting.DataModel.Sitka.Tests
{
    public class TestableRepositoryFactory : IRepositoryFactory
    {
        string metadataRepositoryTimeStamp;
        Guid tenantId;

        public TestableRepositoryFactory(Guid tenantId)
        {
            // The timestamp goes down to ten-thousandths of a second, which keeps apart the
            // containers of factories built at different moments.
            this.metadataRepositoryTimeStamp = DateTime.Now.ToString("yyyyMMdd-HH:mm:ss:ffff");
            this.tenantId = tenantId;
            this.CreateMetadataContainer();
        }

        public string MetadataContainerName
        {
            get
            {
                return "MetadataTest_" + this.metadataRepositoryTimeStamp;
            }
        }

        public void CreateMetadataContainer()
        {
            ContainerManager.CreateContainer(this.MetadataContainerName);
        }

        /// <summary>
        /// The constructor does not call this, so the tenant container exists only after the caller
        /// invokes it.
        /// </summary>
        public void CreateTenantContainer()
        {
            ContainerManager.CreateContainer(this.tenantId.ToString());
        }

        public void DeleteMetadataContainer()
        {
            ContainerManager.DeleteContainer(this.MetadataContainerName);
        }

        public void DeleteTenantContainer()
        {
            ContainerManager.DeleteContainer(this.tenantId.ToString());
        }

        public Repository<GenericExtensibleEntity> MetadataRepository
        {
            get
            {
                return new Repository<GenericExtensibleEntity>(this.MetadataContainerName, new GenericExtensibleEntityMapper());
            }
        }

        /// <summary>
        /// This uses the argument rather than the stored tenantId, so it can target any tenant's
        /// container.
        /// </summary>
        public Repository<GenericExtensibleEntity> GetDataRepository(Guid tenantId)
        {
            return new Repository<GenericExtensibleEntity>(tenantId.ToString(), new GenericExtensibleEntityMapper());
        }
    }
}
