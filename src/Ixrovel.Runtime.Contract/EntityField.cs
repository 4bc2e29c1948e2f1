/*
 * Describes one field of an instance to add: its name, string value, type id and shared flag.
 */
using System;

namespace Ixrovel.Runtime.Contract
{
    public class EntityField
    {
        public string Name { get; set; }

        public string Value { get; set; }

        public Guid TypeId { get; set; }

        public bool IsShared { get; set; }
    }
}
