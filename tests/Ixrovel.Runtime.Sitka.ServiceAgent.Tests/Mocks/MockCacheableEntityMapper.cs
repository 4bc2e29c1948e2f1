/*
 * Converts MockCacheableEntity to and from the store's Entity through EntityManager.CreateEntity,
 * with the type's full name and the Guid's string as the id; no other state travels, so IsCached
 * comes back false after a round trip.
 */
using System;
using Ixrovel.Runtime.Sitka.ServiceAgent.EntityMappers;
using Ixrovel.Runtime.Sitka.ServiceAgent.Managers;
using Ixrovel.Runtime.Sitka.ServiceGateway.SitkaClient;

namespace Ixrovel.Runtime.Sitka.ServiceAgent.Tests.Mocks
{
    internal class MockCacheableEntityMapper : EntityMapper<MockCacheableEntity>
    {
        public override MockCacheableEntity ToType(Entity flexibleEntity)
        {
            // new Guid throws a FormatException if the stored id is not a Guid string.
            return new MockCacheableEntity(new Guid(flexibleEntity.Id));
        }

        public override Entity FromType(MockCacheableEntity entity)
        {
            return EntityManager.CreateEntity(typeof(MockCacheableEntity).ToString(), entity.Id.ToString());
        }
    }
}
