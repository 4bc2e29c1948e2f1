/*
 * Supplies repositories of generic entities: one for the shared metadata container, and one for
 * each tenant's data container.
 */
using System;
using Ixrovel.Runtime.Sitka.ServiceAgent;
using Ixrovel.Runtime.Sitka.ServiceAgent.Entities;

namespace Ixrovel.Runtime.Common
{
    public interface IRepositoryFactory
    {
        Repository<GenericExtensibleEntity> MetadataRepository { get; }

        Repository<GenericExtensibleEntity> GetDataRepository(Guid tenantId);
    }
}
