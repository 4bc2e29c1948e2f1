/*
 * Tests the recruiting services' open-position lists. AddTenantWithOpenPosition registers a tenant
 * through DataInitialize, creates its container, stores a position instance and opens a recruiting
 * process for it. The tests read the open positions per alias from RecruitingPoxService, and as
 * Atom and RSS feeds from a syndication host that Program creates.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.Xml.Linq;
using Ixrovel.Runtime.Common;
using Ixrovel.Runtime.Contract;
using Ixrovel.Runtime.DataModel.Sitka;
using Ixrovel.Runtime.Sitka.ServiceAgent;
using Ixrovel.Runtime.Sitka.ServiceAgent.Entities;
using Ixrovel.Runtime.Sitka.ServiceAgent.Managers;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using ObneVan.Portfolio.Gateways;
using ObneVan.Portfolio.Host;
using ObneVan.Recruiting.DataModel.Sitka.Tests.Mocks;
using ObneVan.Recruiting.Services;

namespace ObneVan.BackEnd.Tests
{
    [TestClass]
    public class RecruitingFixture
    {
        /// <summary>
        /// A new tenant with one open position titled after its alias, whose code is its alias
        /// </summary>
        private static string AddTenantWithOpenPosition(string aliasPrefix)
        {
            string alias = aliasPrefix + Guid.NewGuid().ToString("N").Substring(0, 8);
            Guid tenantId = Guid.NewGuid();
            // The same new id names both the tenant record and its container. The two null
            // arguments leave the tenant without Silverlight credentials.
            new DataInitialize(tenantId.ToString(), ConfigurationManager.AppSettings["AllemexContainerKey"]).AddTenant(tenantId.ToString(), alias, null, null);
            ContainerManager.CreateContainer(tenantId.ToString());

            EntityField title = new EntityField();
            title.Name = "title";
            title.Value = "Engineer at " + alias;
            EntityField code = new EntityField();
            code.Name = "code";
            code.Value = alias;
            // The tenant id is looked up again by alias. This works only because AddTenant above
            // recorded it under that alias.
            Guid positionId = new BaseDataModel(new GenericRepositoryFactory()).AddInstance(SystemGateway.GetTenantId(alias), "position", new EntityField[] { title, code });

            // The process is opened from a contract Position rebuilt with the same id and fields
            // as the stored instance.
            Recruiting.Contract.Position position = new Recruiting.Contract.Position(positionId, new Collection<Field>());
            position.Attributes.Add(new Field(title.Name, title.Value));
            position.Attributes.Add(new Field(code.Name, code.Value));
            position.TenantId = tenantId;
            Guid processId = ProcessLogic.OpenRecruitingProcess(position);
            using (Repository<GenericExtensibleEntity> repository = new GenericRepositoryFactory().GetDataRepository(tenantId))
            {
                // The process entity is stored in the tenant's data repository and must point back
                // to the position it was opened for.
                Assert.AreEqual(positionId.ToString(), repository.GetById(processId).GetFieldValue("PositionId"));
            }
            return alias;
        }

        [TestMethod]
        public void ShouldListOnlyEachTenantsOpenPositions()
        {
            // The array is built first, so both tenants exist before either is checked. Each alias
            // must then list just its own position and none of the other tenant's.
            foreach (string alias in new string[] { AddTenantWithOpenPosition("evledex"), AddTenantWithOpenPosition("fenvilor") })
            {
                List<Recruiting.Syndication.Contract.Position> positions = new RecruitingPoxService().GetOpenPositions(alias);

                Assert.AreEqual(1, positions.Count);
                Assert.AreEqual("Engineer at " + alias, positions[0].JobTitle);
                Assert.AreEqual(alias, positions[0].RefCode);
                // No description field was stored for the position, so none is expected.
                Assert.IsNull(positions[0].Description);
            }
        }

        [TestMethod]
        public void ShouldServeOpenPositionsAsAtomOrRssFeed()
        {
            string alias = AddTenantWithOpenPosition("evledex");
            // The host is closed in the finally block, so its endpoint is released even when an
            // assertion fails.
            ServiceHost host = Program.CreateSyndicationHost();
            host.Open();
            try
            {
                // The feed address is the first endpoint's URI, then the alias, then
                // "openPositions". Without a format parameter the answer must be Atom, and
                // "?format=rss" asks for RSS.
                string url = host.Description.Endpoints[0].Address.Uri + "/" + alias + "/openPositions";
                XNamespace atom = "http://www.w3.org/2005/Atom";
                XElement feed = XElement.Parse(new WebClient().DownloadString(url));
                Assert.AreEqual(atom + "feed", feed.Name);
                Assert.AreEqual("Engineer at " + alias, feed.Elements(atom + "entry").Single().Element(atom + "title").Value);

                XElement rss = XElement.Parse(new WebClient().DownloadString(url + "?format=rss"));
                Assert.AreEqual("rss", rss.Name.LocalName);
                // RSS elements carry no namespace, unlike the Atom ones, so they are matched by
                // plain names.
                Assert.AreEqual("Engineer at " + alias, rss.Element("channel").Elements("item").Single().Element("title").Value);
            }
            finally
            {
                host.Close();
            }
        }
    }
}
