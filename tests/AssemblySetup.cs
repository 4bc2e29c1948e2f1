using System.Net.Sockets;
using System.ServiceModel;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Stubs;

namespace ObneVan.BackEnd.Tests
{
    /// <summary>
    /// Hosts the Sitka stand-in in-process (or uses the one already running at the configured address)
    /// and makes sure the metadata container exists
    /// </summary>
    [TestClass]
    public class AssemblySetup
    {
        private static ServiceHost sitka;

        [AssemblyInitialize]
        public static void StartSitka(TestContext context)
        {
            sitka = new ServiceHost(new SitkaService());
            try
            {
                sitka.Open();
            }
            catch (SocketException)
            {
                // On a socket error sitka stays null, so cleanup closes nothing.
                sitka = null;
            }
            ObneVan.Portfolio.Host.Program.EnsureMetadataContainer();
        }

        [AssemblyCleanup]
        public static void StopSitka()
        {
            if (sitka != null)
            {
                sitka.Close();
            }
        }
    }
}
