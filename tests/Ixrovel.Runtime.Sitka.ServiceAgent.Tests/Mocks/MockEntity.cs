/*
 * A minimal ExtensibleEntity test double whose only state set here is its Guid Id.
 */
using System;
using Ixrovel.Runtime.Sitka.ServiceAgent.Entities;

namespace Ixrovel.Runtime.Sitka.ServiceAgent.Tests.Mocks
{
    internal class MockEntity : ExtensibleEntity
    {
        public MockEntity(Guid id)
        {
            Id = id;
        }
    }
}
