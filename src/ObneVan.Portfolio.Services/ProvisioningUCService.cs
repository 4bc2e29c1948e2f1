/*
 * Exposes provisioning as a service operation by handing the request to ProvisioningGateway
 * unchanged.
 */
using ObneVan.Portfolio.Contract;
using ObneVan.Portfolio.Gateways;

namespace ObneVan.Portfolio.Services
{
    public class ProvisioningUCService : IProvisioningUC
    {
        public void DoProvisioning(ProvisioningRequest request)
        {
            ProvisioningGateway.DoProvisioning(request);
        }
    }
}
