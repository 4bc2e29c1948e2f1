using Ixrovel.Runtime.Sitka.ServiceAgent.Entities;
using Ixrovel.Runtime.Sitka.ServiceGateway.SitkaClient;

namespace Ixrovel.Runtime.Sitka.ServiceAgent.EntityMappers
{
    /// <summary>
    /// Maps a Sitka entity to a typed entity and back
    /// </summary>
    public abstract class EntityMapper<T> where T : IEntity
    {
        /// <summary>
        /// Repository calls FromType on writes and ToType on every read and query result.
        /// </summary>
        public abstract T ToType(Entity flexibleEntity);

        public abstract Entity FromType(T entity);
    }
}
