using System.ServiceModel;

namespace Ixrovel.Runtime.Sitka.ServiceGateway.SitkaClient
{
    public static class SitkaProxyFactory
    {
        private static ChannelFactory<ISitkaSoapService> factory;

        /// <summary>
        /// Builds a channel to the Sitka endpoint named "SitkaSoapService" in the config
        /// </summary>
        public static ISitkaSoapService BuildProxy()
        {
            // The lock serialises the lazy creation so concurrent callers share one
            // ChannelFactory.
            lock (typeof(SitkaProxyFactory))
            {
                if (factory == null)
                {
                    factory = new ChannelFactory<ISitkaSoapService>("SitkaSoapService");
                }
                // Each call opens a new channel, which the caller must close.
                return factory.CreateChannel();
            }
        }
    }
}
