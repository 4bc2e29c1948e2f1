/*
 * Provisions a new tenant. It gives the tenant a fresh id, provisions its modules and, optionally,
 * Silverlight streaming, then creates the tenant's admin member.
 */
using System;
using System.Web.Security;
using ObneVan.Portfolio.Contract;
using ObneVan.Portfolio.DataModel.Sitka;

namespace ObneVan.Portfolio.Gateways
{
    public static class ProvisioningGateway
    {
        public static void DoProvisioning(ProvisioningRequest request)
        {
            Guid tenantId = Guid.NewGuid();
            Guid workflowShortId = Guid.NewGuid();
            Guid workflowLongId = Guid.NewGuid();

            ProvisioningDataModel dataModel = new ProvisioningDataModel();
            dataModel.PerformModulesProvisioning(tenantId, request.TenantName, request.TenantAlias, workflowShortId, workflowLongId);
            // Streaming is provisioned only when both the account id and the account key are
            // non-empty.
            if (!string.IsNullOrEmpty(request.SilverLightAccountId) && !string.IsNullOrEmpty(request.SilverLightAccountKey))
            {
                dataModel.ProvisionSilverlightStreaming(tenantId, request.SilverLightAccountId, request.SilverLightAccountKey);
            }

            // For alias north the admin user is admin@north. The user is created last, so if
            // provisioning throws, no admin is created.
            Membership.CreateUser("admin@" + request.TenantAlias, request.AdminPassword);
        }
    }
}
