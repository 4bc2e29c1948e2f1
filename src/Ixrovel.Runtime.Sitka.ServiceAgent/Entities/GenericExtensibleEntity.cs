/*
 * An extensible entity tagged with a kind, with lookup of fields by name over its Fields
 * collection.
 */
using System;
using System.Globalization;

namespace Ixrovel.Runtime.Sitka.ServiceAgent.Entities
{
    public class GenericExtensibleEntity : ExtensibleEntity, ICacheableEntity
    {
        public GenericExtensibleEntity(string kind, Guid id)
        {
            this.Kind = kind;
            this.Id = id;
        }

        public string Kind { get; set; }

        public bool IsCached { get; set; }

        public string GetFieldValue(string name)
        {
            Field field = this.FindField(name);
            if (field == null || field.Value == null)
            {
                return null;
            }
            // The value is converted with the invariant culture, so a double 2.5 reads "2.5" in
            // any locale. A missing field and a null value both give null.
            return Convert.ToString(field.Value, CultureInfo.InvariantCulture);
        }

        public void SetFieldValue(string name, object value)
        {
            // Sets the first field with this name, or appends a new field when none exists.
            Field field = this.FindField(name);
            if (field == null)
            {
                this.Fields.Add(new Field(name, value));
            }
            else
            {
                field.Value = value;
            }
        }

        private Field FindField(string name)
        {
            // A linear, case-sensitive scan that returns the first match. When names repeat,
            // fields after the first are never found.
            foreach (Field field in this.Fields)
            {
                if (field.Name == name)
                {
                    return field;
                }
            }
            return null;
        }
    }
}
