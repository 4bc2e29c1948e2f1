/*
 * What repositories and mappers require of an entity: a Guid id and a collection of fields.
 */
using System;
using System.Collections.ObjectModel;

namespace Ixrovel.Runtime.Sitka.ServiceAgent.Entities
{
    public interface IEntity
    {
        Guid Id { get; set; }

        Collection<Field> Fields { get; }
    }
}
