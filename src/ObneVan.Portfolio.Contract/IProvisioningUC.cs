/*
 * Declares a WCF service contract that accepts a ProvisioningRequest and returns nothing.
 */
using System.ServiceModel;

namespace ObneVan.Portfolio.Contract
{
    [ServiceContract]
    public interface IProvisioningUC
    {
        [OperationContract]
        void DoProvisioning(ProvisioningRequest request);
    }
}
