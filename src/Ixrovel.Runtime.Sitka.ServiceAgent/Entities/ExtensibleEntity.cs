using System;
using System.Collections.ObjectModel;

namespace Ixrovel.Runtime.Sitka.ServiceAgent.Entities
{
    /// <summary>
    /// An entity whose properties beyond its own are kept as fields
    /// </summary>
    public class ExtensibleEntity : IEntity
    {
        /// <summary>
        /// The collection is created once and has no setter, so callers mutate it in place. It may
        /// hold repeated names.
        /// </summary>
        private Collection<Field> fields = new Collection<Field>();

        public Guid Id { get; set; }

        public Collection<Field> Fields
        {
            get { return this.fields; }
        }
    }
}
