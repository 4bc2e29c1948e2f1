/*
 * Converts MockEntity to and from the store's Entity: FromType builds it with the type's full name
 * and the id's string, and ToType parses that id back into a Guid.
 */
using System;
using Ixrovel.Runtime.Sitka.ServiceAgent.EntityMappers;
using Ixrovel.Runtime.Sitka.ServiceAgent.Managers;
using Ixrovel.Runtime.Sitka.ServiceGateway.SitkaClient;

namespace Ixrovel.Runtime.Sitka.ServiceAgent.Tests.Mocks
{
    internal class MockEntityMapper : EntityMapper<MockEntity>
    {
        public override MockEntity ToType(Entity flexibleEntity)
        {
            // An id that is not in Guid format makes new Guid throw a FormatException.
            return new MockEntity(new Guid(flexibleEntity.Id));
        }

        public override Entity FromType(MockEntity entity)
        {
            return EntityManager.CreateEntity(typeof(MockEntity).ToString(), entity.Id.ToString());
        }
    }
}
