/*
 * Converts MockExtendedEntity to and from the store's Entity. The id travels as in the other mock
 * mappers, and the entity's Tag is carried as a property named "Tag", which ToType reads back with
 * a cast to string.
 */
using System;
using Ixrovel.Runtime.Sitka.ServiceAgent.EntityMappers;
using Ixrovel.Runtime.Sitka.ServiceAgent.Managers;
using Ixrovel.Runtime.Sitka.ServiceGateway.SitkaClient;

namespace Ixrovel.Runtime.Sitka.ServiceAgent.Tests.Mocks
{
    internal class MockExtendedEntityMapper : EntityMapper<MockExtendedEntity>
    {
        public override MockExtendedEntity ToType(Entity flexibleEntity)
        {
            // The cast fails with an InvalidCastException if the Tag property holds a non-string
            // value; a null Tag passes through as null.
            return new MockExtendedEntity(new Guid(flexibleEntity.Id), (string)flexibleEntity.Properties["Tag"]);
        }

        public override Entity FromType(MockExtendedEntity entity)
        {
            Entity flexibleEntity = EntityManager.CreateEntity(typeof(MockExtendedEntity).ToString(), entity.Id.ToString());
            flexibleEntity.Properties.Add("Tag", entity.Tag);
            return flexibleEntity;
        }
    }
}
