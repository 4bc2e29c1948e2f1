using System;
using System.Collections.ObjectModel;
using Ixrovel.Runtime.Sitka.ServiceAgent.Entities;

namespace ObneVan.Recruiting.Contract
{
    /// <summary>
    /// A position instance of a tenant's data model, with its attributes
    /// </summary>
    public class Position
    {
        public Position(Guid id, Collection<Field> attributes)
        {
            this.Id = id;
            this.Attributes = attributes;
        }

        public Guid Id { get; set; }

        /// <summary>
        /// The constructor leaves this Guid.Empty, and OpenRecruitingProcess picks the data
        /// container by it.
        /// </summary>
        public Guid TenantId { get; set; }

        public Collection<Field> Attributes { get; set; }
    }
}
