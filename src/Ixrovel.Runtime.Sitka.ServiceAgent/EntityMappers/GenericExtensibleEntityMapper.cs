/*
 * Copies a GenericExtensibleEntity to and from the service's Entity. The kind and id map one to
 * one, and each field becomes a property with the same name and value.
 */
using System;
using System.Collections.Generic;
using Ixrovel.Runtime.Sitka.ServiceAgent.Entities;
using Ixrovel.Runtime.Sitka.ServiceAgent.Managers;
using Ixrovel.Runtime.Sitka.ServiceGateway.SitkaClient;

namespace Ixrovel.Runtime.Sitka.ServiceAgent.EntityMappers
{
    public class GenericExtensibleEntityMapper : EntityMapper<GenericExtensibleEntity>
    {
        public override GenericExtensibleEntity ToType(Entity flexibleEntity)
        {
            // new Guid throws a FormatException when the stored id is not a Guid string. Ids
            // written by FromType parse back to the same Guid.
            GenericExtensibleEntity entity = new GenericExtensibleEntity(flexibleEntity.Kind, new Guid(flexibleEntity.Id));
            foreach (KeyValuePair<string, object> property in flexibleEntity.Properties)
            {
                entity.Fields.Add(new Field(property.Key, property.Value));
            }
            return entity;
        }

        public override Entity FromType(GenericExtensibleEntity entity)
        {
            Entity flexibleEntity = EntityManager.CreateEntity(entity.Kind, entity.Id.ToString());
            foreach (Field field in entity.Fields)
            {
                // Dictionary.Add throws an ArgumentException on a second field with the same name,
                // so an entity with duplicate field names cannot be mapped.
                flexibleEntity.Properties.Add(field.Name, field.Value);
            }
            return flexibleEntity;
        }
    }
}
