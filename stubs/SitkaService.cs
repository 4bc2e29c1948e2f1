// Stand-in for the hosted Sitka entity store: a small SOAP server for ISitkaSoapService kept in memory.
// Containers per authority (any authority id is taken as provisioned), entities with their properties
// in order, faults for a missing container, a duplicate create and an update of a missing entity, and
// the where-queries that the back end sends (see SitkaQuery).
using System.Collections.Generic;
using System.ServiceModel;
using Ixrovel.Runtime.Sitka.ServiceGateway.SitkaClient;

namespace Stubs
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class SitkaService : ISitkaSoapService
    {
        private class Container
        {
            public Entity Entity;
            public List<Entity> Entities = new List<Entity>();
        }

        private Dictionary<string, Dictionary<string, Container>> authorities = new Dictionary<string, Dictionary<string, Container>>();

        public void Create(Scope scope, Entity entity)
        {
            lock (this.authorities)
            {
                Dictionary<string, Container> containers = this.GetContainers(scope);
                if (scope.ContainerId == null)
                {
                    if (containers.ContainsKey(entity.Id))
                    {
                        throw new FaultException("Container '" + entity.Id + "' already exists.");
                    }
                    Container container = new Container();
                    container.Entity = entity;
                    containers.Add(entity.Id, container);
                    return;
                }
                List<Entity> entities = this.GetContainer(scope).Entities;
                if (Find(entities, entity.Id) != null)
                {
                    throw new FaultException("Entity '" + entity.Id + "' already exists.");
                }
                entities.Add(entity);
            }
        }

        public Entity Get(Scope scope)
        {
            lock (this.authorities)
            {
                if (scope.EntityId == null)
                {
                    Container container;
                    return this.GetContainers(scope).TryGetValue(scope.ContainerId, out container) ? container.Entity : null;
                }
                return Find(this.GetContainer(scope).Entities, scope.EntityId);
            }
        }

        public void Update(Scope scope, Entity entity)
        {
            lock (this.authorities)
            {
                List<Entity> entities = this.GetContainer(scope).Entities;
                Entity stored = Find(entities, scope.EntityId);
                if (stored == null)
                {
                    throw new FaultException("Entity '" + scope.EntityId + "' does not exist.");
                }
                entities[entities.IndexOf(stored)] = entity;
            }
        }

        public void Delete(Scope scope)
        {
            lock (this.authorities)
            {
                if (scope.EntityId == null)
                {
                    this.GetContainer(scope);
                    this.GetContainers(scope).Remove(scope.ContainerId);
                    return;
                }
                List<Entity> entities = this.GetContainer(scope).Entities;
                entities.Remove(Find(entities, scope.EntityId));
            }
        }

        public Entity[] Query(Scope scope, string query)
        {
            lock (this.authorities)
            {
                List<Entity> candidates = new List<Entity>();
                if (scope.ContainerId == null)
                {
                    foreach (Container container in this.GetContainers(scope).Values)
                    {
                        candidates.Add(container.Entity);
                    }
                }
                else
                {
                    candidates = this.GetContainer(scope).Entities;
                }
                return new SitkaQuery(query).Select(candidates).ToArray();
            }
        }

        private Dictionary<string, Container> GetContainers(Scope scope)
        {
            Dictionary<string, Container> containers;
            if (!this.authorities.TryGetValue(scope.AuthorityId, out containers))
            {
                containers = new Dictionary<string, Container>();
                this.authorities.Add(scope.AuthorityId, containers);
            }
            return containers;
        }

        private Container GetContainer(Scope scope)
        {
            Container container;
            if (!this.GetContainers(scope).TryGetValue(scope.ContainerId, out container))
            {
                throw new FaultException("Container '" + scope.ContainerId + "' does not exist.");
            }
            return container;
        }

        private static Entity Find(List<Entity> entities, string id)
        {
            return entities.Find(delegate(Entity entity) { return entity.Id == id; });
        }
    }
}
