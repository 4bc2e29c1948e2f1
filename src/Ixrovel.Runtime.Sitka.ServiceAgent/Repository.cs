/*
 * Stores and reads entities of type T in one container of a Sitka authority through the SOAP
 * proxy, translating each with the mapper. The container and authority are fixed at construction,
 * and every call builds a Scope from them. The scope names an entity only for Get, Update and
 * Delete. Each operation turns a FaultException into that operation's repository exception and
 * lets other exceptions through. A repository that built its own proxy closes it in Dispose, so
 * later calls go to a closed channel.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Ixrovel.Runtime.Sitka.ServiceAgent.Entities;
using Ixrovel.Runtime.Sitka.ServiceAgent.EntityMappers;
using Ixrovel.Runtime.Sitka.ServiceAgent.Managers;
using Ixrovel.Runtime.Sitka.ServiceGateway.SitkaClient;

namespace Ixrovel.Runtime.Sitka.ServiceAgent
{
    /// <summary>
    /// Stores the entities of type T in one Sitka container
    /// </summary>
    public class Repository<T> : IDisposable where T : IEntity
    {
        private string containerId;
        private string authorityId;
        private EntityMapper<T> mapper;
        private ISitkaSoapService proxy;
        private bool ownsProxy;

        public Repository(string containerId, EntityMapper<T> mapper)
            : this(containerId, mapper, null)
        {
        }

        public Repository(string containerId, EntityMapper<T> mapper, ISitkaSoapService proxy)
            : this(containerId, mapper, proxy, new DefaultTenantManager())
        {
        }

        public Repository(string containerId, EntityMapper<T> mapper, ISitkaSoapService proxy, DefaultTenantManager tenantManager)
        {
            this.containerId = containerId;
            this.mapper = mapper;
            // The authority is looked up once. With DefaultTenantManager it is the
            // SitkaAuthorityId setting, whatever the container is.
            this.authorityId = tenantManager.GetAuthorityId(containerId);
            // Only a proxy built here is owned. A proxy passed in stays open after Dispose, and
            // its caller must close it.
            this.ownsProxy = proxy == null;
            this.proxy = proxy ?? SitkaProxyFactory.BuildProxy();
        }

        public void Insert(T entity)
        {
            try
            {
                // The entity's id reaches the service inside the mapped Entity, so the scope names
                // only the container.
                this.proxy.Create(this.GetScope(null), this.mapper.FromType(entity));
            }
            catch (FaultException ex)
            {
                throw new InsertException(ex.Message, ex);
            }
        }

        public T GetById(Guid id)
        {
            try
            {
                Entity entity = this.proxy.Get(this.GetScope(id.ToString()));
                // A null reply gives default(T), which is null for class types such as
                // GenericExtensibleEntity.
                return entity == null ? default(T) : this.mapper.ToType(entity);
            }
            catch (FaultException ex)
            {
                throw new GetException(ex.Message, ex);
            }
        }

        public void Update(T entity)
        {
            try
            {
                this.proxy.Update(this.GetScope(entity.Id.ToString()), this.mapper.FromType(entity));
            }
            catch (FaultException ex)
            {
                throw new UpdateException(ex.Message, ex);
            }
        }

        public void Delete(Guid id)
        {
            try
            {
                this.proxy.Delete(this.GetScope(id.ToString()));
            }
            catch (FaultException ex)
            {
                throw new DeleteException(ex.Message, ex);
            }
        }

        public IEnumerable<T> Search(string query)
        {
            Entity[] entities;
            try
            {
                // Only the query runs inside the try. A mapping failure further down is not
                // wrapped, while query faults become a GetException.
                entities = this.proxy.Query(this.GetScope(null), query);
            }
            catch (FaultException ex)
            {
                throw new GetException(ex.Message, ex);
            }
            // The list is filled before the method returns, so the results stay usable after the
            // repository is disposed.
            List<T> result = new List<T>();
            foreach (Entity entity in entities)
            {
                result.Add(this.mapper.ToType(entity));
            }
            return result;
        }

        public IEnumerable<T> LoadAll()
        {
            // Generic entities set their kinds one by one: all of the container's entities are theirs
            if (typeof(T) == typeof(GenericExtensibleEntity))
            {
                return this.Search("where true");
            }
            // typeof(T) formats as the type's full name. For a type Shop.Order the query is where
            // e.Kind=="Shop.Order".
            return this.Search(string.Format("where e.Kind==\"{0}\"", typeof(T)));
        }

        public void Dispose()
        {
            if (this.ownsProxy)
            {
                ((ICommunicationObject)this.proxy).Close();
            }
        }

        /// <summary>
        /// A null entityId leaves the scope at container level, which is what Insert and Search
        /// need.
        /// </summary>
        private Scope GetScope(string entityId)
        {
            Scope scope = new Scope();
            scope.AuthorityId = this.authorityId;
            scope.ContainerId = this.containerId;
            scope.EntityId = entityId;
            return scope;
        }
    }
}
