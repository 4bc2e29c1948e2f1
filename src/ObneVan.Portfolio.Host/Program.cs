using System;
using System.Configuration;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Web;
using System.Threading;
using Ixrovel.Runtime.Sitka.ServiceAgent.Managers;
using ObneVan.Portfolio.Services;
using ObneVan.Recruiting.Services;

namespace ObneVan.Portfolio.Host
{
    /// <summary>
    /// The back end's start: hosts the provisioning, membership and recruiting services at the addresses of the config
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            // Runs before any host opens, so the first request finds the metadata container.
            EnsureMetadataContainer();

            ServiceHost[] hosts = new ServiceHost[]
            {
                new ServiceHost(typeof(ProvisioningUCService)),
                new ServiceHost(typeof(MembershipUCService)),
                new WebServiceHost(typeof(RecruitingPoxService)),
                CreateSyndicationHost()
            };
            foreach (ServiceHost host in hosts)
            {
                // Hosts open in array order; if one throws, Main ends and the hosts after it never
                // open.
                host.Open();
                foreach (ServiceEndpoint endpoint in host.Description.Endpoints)
                {
                    Console.WriteLine("{0} listening at {1}", endpoint.Contract.Name, endpoint.Address);
                }
            }
            // Keeps the process alive; the hosts are never closed.
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Creates the metadata container that the setting AllemexContainerKey names, unless it exists
        /// </summary>
        public static void EnsureMetadataContainer()
        {
            string metadataContainer = ConfigurationManager.AppSettings["AllemexContainerKey"];
            // The tests call this too, so an existing container must be left as it is.
            if (!ContainerManager.ContainerExistsForTenant(metadataContainer))
            {
                ContainerManager.CreateContainer(metadataContainer);
            }
        }

        /// <summary>
        /// The syndication service's host, whose endpoints write the feed formatters themselves
        /// </summary>
        public static ServiceHost CreateSyndicationHost()
        {
            ServiceHost host = new WebServiceHost(typeof(RecruitingSyndicationService));
            // Only endpoints already in the description, from the config, get the behavior, so
            // this must run before Open.
            foreach (ServiceEndpoint endpoint in host.Description.Endpoints)
            {
                endpoint.Behaviors.Add(new FeedFormatterBehavior());
            }
            return host;
        }
    }
}
