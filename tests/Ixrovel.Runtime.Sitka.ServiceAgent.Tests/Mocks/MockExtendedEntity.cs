/*
 * Test double of an extensible entity that carries a settable string tag next to the inherited Id.
 */
using System;
using Ixrovel.Runtime.Sitka.ServiceAgent.Entities;

namespace Ixrovel.Runtime.Sitka.ServiceAgent.Tests.Mocks
{
    internal class MockExtendedEntity : ExtensibleEntity
    {
        public MockExtendedEntity()
        {
        }

        public MockExtendedEntity(Guid id, string tag)
        {
            // Id is declared on the base entity, not here.
            Id = id;
            this.Tag = tag;
        }

        public string Tag { get; set; }
    }
}
