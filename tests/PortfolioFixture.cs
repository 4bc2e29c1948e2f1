/*
 * Runs provisioning and applicant creation against the store and checks what they leave behind.
 * Provision sends a ProvisioningRequest with a fresh alias through ProvisioningUCService. The
 * first test looks each tenant up by alias through SystemGateway and reads the tenant and its
 * metadata entities from the metadata repository. It then checks counts per kind, the rule set's
 * links to the workflows, the menu URLs, the tenant container and the admin membership user. The
 * second test checks that a repeated applicant is refused as a duplicate user name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Security;
using Ixrovel.Runtime.Common;
using Ixrovel.Runtime.Contract;
using Ixrovel.Runtime.Sitka.ServiceAgent;
using Ixrovel.Runtime.Sitka.ServiceAgent.Entities;
using Ixrovel.Runtime.Sitka.ServiceAgent.Managers;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using ObneVan.Portfolio.Contract;
using ObneVan.Portfolio.Gateways;
using ObneVan.Portfolio.Services;

namespace ObneVan.BackEnd.Tests
{
    [TestClass]
    public class PortfolioFixture
    {
        // The action ids of all the ActionIds lists of the provisioning
        private const int AuthorizationCount = 77;

        private static string Provision(string aliasPrefix, string silverlightAccountId, string silverlightAccountKey)
        {
            ProvisioningRequest request = new ProvisioningRequest();
            // "N" formats the Guid as 32 hex digits without hyphens, and the first 8 become the
            // suffix, e.g. "evledex" + "3f2a9c1b". Each run therefore provisions a tenant with an
            // alias that has not been used before.
            request.TenantAlias = aliasPrefix + Guid.NewGuid().ToString("N").Substring(0, 8);
            request.TenantName = aliasPrefix + " Inc.";
            request.DomainModel = DomainModel.Messaging;
            request.AdminPassword = "Passw0rd!";
            request.SilverLightAccountId = silverlightAccountId;
            request.SilverLightAccountKey = silverlightAccountKey;
            new ProvisioningUCService().DoProvisioning(request);
            return request.TenantAlias;
        }

        [TestMethod]
        public void ShouldProvisionTenantsFindableByAlias()
        {
            string alias1 = Provision("evledex", "account", "key");
            // The second tenant has no Silverlight credentials, so the checks at 328 and 329
            // expect null for it.
            string alias2 = Provision("fenvilor", null, null);

            // Both lookups must find nothing: one alias that was never provisioned, and one with
            // an embedded double quote, which must not match or break the lookup.
            Assert.AreEqual(Guid.Empty, SystemGateway.GetTenantId("unknown" + alias1));
            Assert.AreEqual(Guid.Empty, SystemGateway.GetTenantId("o\"" + alias1));
            foreach (string alias in new string[] { alias1, alias2 })
            {
                Guid tenantId = SystemGateway.GetTenantId(alias);
                Assert.AreNotEqual(Guid.Empty, tenantId);
                using (Repository<GenericExtensibleEntity> repository = new GenericRepositoryFactory().MetadataRepository)
                {
                    GenericExtensibleEntity tenant = repository.GetById(tenantId);
                    // Dropping the 8-character suffix gives back the prefix, e.g.
                    // "evledex3f2a9c1b" gives "evledex", so the expected name is "evledex Inc.".
                    Assert.AreEqual(alias.Substring(0, alias.Length - 8) + " Inc.", tenant.GetFieldValue("Name"));
                    Assert.AreEqual("0", tenant.GetFieldValue("Layout"));
                    // The tenant's Style field holds the id of a separate entity, which must be of
                    // kind Style.
                    Assert.AreEqual("Style", repository.GetById(new Guid(tenant.GetFieldValue("Style"))).Kind);
                    Assert.AreEqual(alias == alias1 ? "account" : null, tenant.GetFieldValue("SilverlightAccountId"));
                    Assert.AreEqual(alias == alias1 ? "key" : null, tenant.GetFieldValue("SilverlightAccountKey"));

                    // The formatted where-query selects every metadata entity tagged with this
                    // tenant's id. The per-kind counts below are taken from that one result list.
                    List<GenericExtensibleEntity> entities = new List<GenericExtensibleEntity>(
                        repository.Search(string.Format("where e[\"TenantId\"]==\"{0}\"", tenantId)));
                    Func<string, List<GenericExtensibleEntity>> ofKind = kind => entities.Where(e => e.Kind == kind).ToList();
                    Assert.AreEqual(1, ofKind("Style").Count);
                    Assert.AreEqual(4, ofKind("EntityDefField").Count);
                    Assert.AreEqual(8, ofKind("ViewDefField").Count);
                    Assert.AreEqual(AuthorizationCount, ofKind("Authorization").Count);

                    List<GenericExtensibleEntity> workflows = ofKind("WorkflowDef");
                    Assert.AreEqual(2, workflows.Count);
                    string markup = ofKind("RuleSetDef").Single().GetFieldValue("Markup");
                    // Single throws unless there is exactly one RuleSetDef. Every workflow's id
                    // must appear in that rule set's markup.
                    Assert.IsTrue(workflows.All(w => markup.Contains(w.Id.ToString())));

                    List<GenericExtensibleEntity> menus = ofKind("MainMenu");
                    Assert.IsTrue(menus.Count > 2);
                    foreach (GenericExtensibleEntity menu in menus)
                    {
                        string description = menu.GetFieldValue("Description");
                        // Only the "Careers" and "Configuration and Customization" menus keep a
                        // URL without the alias, and every other menu's URL must contain it. The
                        // description is passed as the message so a failure names the menu.
                        bool keepsUri = description == "Careers" || description == "Configuration and Customization";
                        Assert.AreEqual(!keepsUri, menu.GetFieldValue("Url").Contains(alias), description);
                    }
                }
                Assert.IsTrue(ContainerManager.ContainerExistsForTenant(tenantId.ToString()));
                // The admin account is named "admin@" plus the alias.
                Assert.IsNotNull(Membership.GetUser("admin@" + alias));
            }
        }

        [TestMethod]
        public void ShouldCreateApplicantOnce()
        {
            // Here the whole 32-digit Guid is the suffix, so the applicant's alias and user are
            // new on every run.
            string alias = "evledex" + Guid.NewGuid().ToString("N");
            IMembershipUC service = new MembershipUCService();

            service.CreateApplicant(alias, "jdoe", "Passw0rd!", "jdoe@example.com");

            Assert.AreEqual("jdoe@example.com", Membership.GetUser("jdoe@" + alias).Email);
            try
            {
                // Assert.Fail throws an AssertFailedException, which the
                // MembershipCreateUserException catch below does not take, so a second successful
                // create fails the test.
                service.CreateApplicant(alias, "jdoe", "Passw0rd!", "jdoe@example.com");
                Assert.Fail("The same applicant was created twice");
            }
            catch (MembershipCreateUserException ex)
            {
                Assert.AreEqual(MembershipCreateStatus.DuplicateUserName, ex.StatusCode);
            }
        }
    }
}
