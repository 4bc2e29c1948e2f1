/*
 * Builds the service's Entity with a kind, an id and an empty property dictionary, so callers such
 * as the mapper can add properties straight away.
 */
using System.Collections.Generic;
using Ixrovel.Runtime.Sitka.ServiceGateway.SitkaClient;

namespace Ixrovel.Runtime.Sitka.ServiceAgent.Managers
{
    public static class EntityManager
    {
        public static Entity CreateEntity(string kind, string id)
        {
            Entity entity = new Entity();
            entity.Kind = kind;
            entity.Id = id;
            entity.Properties = new Dictionary<string, object>();
            return entity;
        }
    }
}
