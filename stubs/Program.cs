// Starts the Sitka stand-in (SitkaService) at the address of its App.config and runs until stopped.
using System;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Threading;

namespace Stubs
{
    public static class Program
    {
        public static void Main()
        {
            ServiceHost host = new ServiceHost(new SitkaService());
            host.Open();
            foreach (ServiceEndpoint endpoint in host.Description.Endpoints)
            {
                Console.WriteLine("Sitka stand-in listening at {0}", endpoint.Address);
            }
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
