using System.Configuration;

namespace Ixrovel.Runtime.Sitka.ServiceAgent.Managers
{
    /// <summary>
    /// Keeps every container in the one Sitka authority that the config names
    /// </summary>
    public class DefaultTenantManager
    {
        /// <summary>
        /// containerId is not used, so every container gets the same configured authority. That
        /// value is null if the setting is absent.
        /// </summary>
        public string GetAuthorityId(string containerId)
        {
            return ConfigurationManager.AppSettings["SitkaAuthorityId"];
        }
    }
}
