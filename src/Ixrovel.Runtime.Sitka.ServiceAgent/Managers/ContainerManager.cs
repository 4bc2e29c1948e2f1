/*
 * Creates, deletes and checks containers in the configured authority. Each call builds a fresh
 * proxy and closes it afterward. A container is created as an entity of kind Container at
 * authority level, while delete and lookup address the container itself.
 */
using System.ServiceModel;
using Ixrovel.Runtime.Sitka.ServiceGateway.SitkaClient;

namespace Ixrovel.Runtime.Sitka.ServiceAgent.Managers
{
    public static class ContainerManager
    {
        public static void CreateContainer(string containerId)
        {
            ISitkaSoapService proxy = SitkaProxyFactory.BuildProxy();
            // The scope leaves out ContainerId, so the container entity, whose id is the container
            // id, is created directly in the authority.
            proxy.Create(GetScope(containerId, false), EntityManager.CreateEntity("Container", containerId));
            ((ICommunicationObject)proxy).Close();
        }

        public static void DeleteContainer(string containerId)
        {
            ISitkaSoapService proxy = SitkaProxyFactory.BuildProxy();
            proxy.Delete(GetScope(containerId, true));
            ((ICommunicationObject)proxy).Close();
        }

        public static bool ContainerExistsForTenant(string containerId)
        {
            ISitkaSoapService proxy = SitkaProxyFactory.BuildProxy();
            Entity container = proxy.Get(GetScope(containerId, true));
            ((ICommunicationObject)proxy).Close();
            // Any non-null reply counts as an existing container.
            return container != null;
        }

        private static Scope GetScope(string containerId, bool withContainer)
        {
            Scope scope = new Scope();
            // The authority comes from the SitkaAuthorityId setting, whatever containerId is
            // passed.
            scope.AuthorityId = new DefaultTenantManager().GetAuthorityId(containerId);
            if (withContainer)
            {
                scope.ContainerId = containerId;
            }
            return scope;
        }
    }
}
