/*
 * A name and an untyped value, kept in an entity's Fields collection. The constructor only assigns
 * both.
 */
namespace Ixrovel.Runtime.Sitka.ServiceAgent.Entities
{
    public class Field
    {
        public Field(string name, object value)
        {
            this.Name = name;
            this.Value = value;
        }

        public string Name { get; set; }

        public object Value { get; set; }
    }
}
