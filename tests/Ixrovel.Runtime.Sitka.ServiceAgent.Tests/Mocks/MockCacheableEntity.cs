/*
 * An ExtensibleEntity test double keyed by a Guid that also implements ICacheableEntity through a
 * plain settable IsCached flag.
 */
using System;
using Ixrovel.Runtime.Sitka.ServiceAgent.Entities;

namespace Ixrovel.Runtime.Sitka.ServiceAgent.Tests.Mocks
{
    internal class MockCacheableEntity : ExtensibleEntity, ICacheableEntity
    {
        public MockCacheableEntity(Guid id)
        {
            Id = id;
        }

        public bool IsCached { get; set; }
    }
}
