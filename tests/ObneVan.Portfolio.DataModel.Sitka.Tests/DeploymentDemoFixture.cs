/*
 * Runs one end-to-end demo that provisions two tenants, creates one position instance per tenant,
 * opens a recruiting process for each position, writes resume instances linked to those processes
 * and reads them back to check their stored fields. The steps depend on each other in order:
 * tenant ids exist only after provisioning, positions need those ids, processes need the positions
 * and resumes need the process ids. The only state kept between runs is the TenantNumber app
 * setting, which is read to build the tenant aliases and then written back incremented to the
 * executable's configuration file.
 */
namespace ObneVan.Portfolio.DataModel.Sitka.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using ObneVan.Portfolio.Contract;
    using ObneVan.Recruiting.DataModel.Sitka.Tests;
    using ObneVan.Recruiting.DataModel.Sitka.Tests.Mocks;
    using ObneVan.Portfolio.Gateways;
    using ObneVan.Recruiting.Contract;
    using ObneVan.Recruiting.Services;
    using Microsoft.VisualStudio.TestTools.UnitTesting;
    using Ixrovel.Runtime.Common;
    using Ixrovel.Runtime.Contract;
    using Ixrovel.Runtime.DataModel.Sitka;
    using Ixrovel.Runtime.Sitka.ServiceAgent;
    using Ixrovel.Runtime.Sitka.ServiceAgent.Entities;
    using System.Collections.ObjectModel;
    using System.Windows.Forms;

    [TestClass]
    public class DeploymentDemoFixture
    {
        /// <summary>
        /// Definition name passed to AddInstance for the position instance of both tenants.
        /// </summary>
        private const string MockDefNamePosition = "position";

        public DeploymentDemoFixture()
        {
        }

        [TestMethod()]
        public void ShouldInsertDataDemo()
        {
            #region Provision Tenants
            // Provision tenant 1
            ProvisioningRequest request1 = new ProvisioningRequest();

            //Tenant Aliases
            string val = ConfigurationManager.AppSettings["TenantNumber"].ToString();
            // The alias is this prefix plus the TenantNumber setting, so a setting of "7" gives
            // "evledex7" here and "fenvilor7" below.
            string tenantAlias1 = "evledex";

            //Tenants Names
            tenantAlias1 = tenantAlias1 + val;
            string tenantAlias2 = "fenvilor";
            tenantAlias2 = tenantAlias2 + val;

            //Updates TenantNumber to set new Number
            Configuration configuration;
            // Removes and re-adds TenantNumber with the value plus one, so "7" is saved as "8".
            // Convert.ToInt32 throws if the setting is not an integer. The local val is not
            // changed, so this run still uses the number it read.
            configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            configuration.AppSettings.Settings.Remove("TenantNumber");
            configuration.AppSettings.Settings.Add("TenantNumber", Convert.ToString(Convert.ToInt32(val) + 1));
            configuration.Save();

            request1.TenantAlias = tenantAlias1;
            request1.TenantName = "Evledex Inc.";
            // Both tenants are provisioned with the same Messaging domain model and admin
            // password.
            request1.DomainModel = Ixrovel.Runtime.Contract.DomainModel.Messaging;
            request1.AdminPassword = "Passw0rd!";
            
            //Build tenants data
            ObneVan.Portfolio.Gateways.ProvisioningGateway.DoProvisioning(request1);

            // Provision tenant 2
            ProvisioningRequest request2 = new ProvisioningRequest();
            request2.TenantAlias = tenantAlias2;
            request2.TenantName = "Fenvilor Inc.";
            request2.DomainModel = Ixrovel.Runtime.Contract.DomainModel.Messaging;
            request2.AdminPassword = "Passw0rd!";

            //Build tenants data
            ObneVan.Portfolio.Gateways.ProvisioningGateway.DoProvisioning(request2);

            //Gets tenant id for each tenant
            Guid tenantId1 = SystemGateway.GetTenantId(tenantAlias1);
            Guid tenantId2 = SystemGateway.GetTenantId(tenantAlias2);

            Assert.IsNotNull(tenantId1);
            Assert.IsNotNull(tenantId2);
            #endregion

            #region Add data model and positions instances

            //Invokes mocked repository in order to create new data model instances
            TestableRepositoryFactory tenant1Provider = new TestableRepositoryFactory(tenantId1);
            BaseDataModel dataModel1 = new BaseDataModel(tenant1Provider);

            TestableRepositoryFactory tenant2Provider = new TestableRepositoryFactory(tenantId2);
            BaseDataModel dataModel2 = new BaseDataModel(tenant2Provider);

            //Populates data model with additional information
            List<EntityField> fields = new List<EntityField>();
            var fld = new EntityField();
            fld.Name = "code";
            fld.Value = "5432";
            // Fixed type id for the code field; it is used only as a literal here.
            fld.TypeId = new Guid("fa564e7c-f59b-480f-a768-a1d02a34e32c");
            fields.Add(fld);

            var fld2 = new EntityField();
            fld2.Name = "location";
            fld2.Value = "Peru 375";
            // Only the location field is marked shared; code keeps the default IsShared value.
            fld2.IsShared = true;
            fld2.TypeId = new Guid("b44a04ca-3426-4c8d-9fc0-431de22d6f4e");
            fields.Add(fld2);
                        
            //Creates two positions instances linked to a data model 
            Guid position1Id = dataModel1.AddInstance(tenantId1, MockDefNamePosition, fields.ToArray());
            Guid position2Id = dataModel2.AddInstance(tenantId2, MockDefNamePosition, fields.ToArray());

            Assert.IsNotNull(position1Id);
            Assert.IsNotNull(position2Id);

            #endregion

            #region Create Resume instances

            //Invokes Recruiting Services to create process instances to map applicants 
            Collection<Field> attributes = new Collection<Field>();
            // Copies each name and value pair into a Field; the type id and shared flag are not
            // carried over.
            foreach(var field  in fields){
                attributes.Add(new Field(field.Name, field.Value));
            }

            // Both positions receive the same attributes collection and differ only by instance id
            // and tenant.
            Position position1 = new Position(position1Id, attributes);
            position1.TenantId = tenantId1;
            Position position2 = new Position(position2Id, attributes);
            position2.TenantId = tenantId2;
            // The returned process ids are passed into the resume instances below to link
            // applicants to each position's process.
            Guid processInstance1 = ProcessLogic.OpenRecruitingProcess(position1);
            Guid processInstance2 = ProcessLogic.OpenRecruitingProcess(position2);
            Assert.IsNotNull(processInstance1);
            Assert.IsNotNull(processInstance2);

            // Gets the container key
            string containerKey = ConfigurationManager.AppSettings["AllemexContainerKey"];

            // Invokes mocked repository to initializes data model for resume tenant 1
            DataInitialize tenant1Data = new DataInitialize(tenantId1.ToString(), containerKey);

            // Resume ids are generated here so the read-back below can fetch each one by id.
            Guid resume1Id = Guid.NewGuid();
            Guid resume2Id = Guid.NewGuid();
            Guid resume3Id = Guid.NewGuid();

            //Populates resume 1 data model instance 
            tenant1Data.CreateResumeInstance(resume1Id, "Info", "Redmond", "John", "Hank", "4444-4444", System.DateTime.Parse("2008-01-01"), processInstance1, "admin@evledex", false, false);
            // Uses a date 25 days before today instead of a fixed one; no assert below checks the
            // date.
            tenant1Data.CreateResumeInstance(resume3Id, "Info Aux", "New York", "Bruce", "Hook", "5555-4444", System.DateTime.Today.AddDays(-25), processInstance1, "bhook@evledex", false, false);

            // Invokes mocked repository to initializes data model for resume tenant 2
            DataInitialize tenant2Data = new DataInitialize(tenantId2.ToString(), containerKey);

            //Populates resume 2 data model instance 
            tenant2Data.CreateResumeInstance(resume2Id, "Info Additional", "Redmond", "Joe", "Hank1", "5555-5555", System.DateTime.Parse("2007-12-30"), processInstance2, "admin@fenvilor", false, false);

            // Each read opens its own repository in a using block, so it is disposed before the
            // next read.
            using (var repository = tenant1Provider.GetDataRepository(tenantId1))
            {
                GenericExtensibleEntity resume1 = repository.GetById(resume1Id);
                Assert.IsNotNull(resume1);
                Assert.AreEqual("Info", resume1.GetFieldValue("AdditionalInfo"));
                Assert.AreEqual("Redmond", resume1.GetFieldValue("Address"));
                Assert.AreEqual("John", resume1.GetFieldValue("ApplicantName"));
                Assert.AreEqual("Hank", resume1.GetFieldValue("ApplicantSurname"));
                Assert.AreEqual("4444-4444", resume1.GetFieldValue("PhoneNumber"));
                Assert.AreEqual("admin@evledex", resume1.GetFieldValue("Upn"));
                // The stored flag is read back as a string and parsed, so a value that is not
                // "True" or "False" makes bool.Parse throw.
                Assert.AreEqual(false, bool.Parse(resume1.GetFieldValue("IsVideoAvailable")));
            }

            using (var repository = tenant1Provider.GetDataRepository(tenantId1))
            {
                GenericExtensibleEntity resume3 = repository.GetById(resume3Id);
                Assert.IsNotNull(resume3);
                Assert.AreEqual("Info Aux", resume3.GetFieldValue("AdditionalInfo"));
                Assert.AreEqual("New York", resume3.GetFieldValue("Address"));
                Assert.AreEqual("Bruce", resume3.GetFieldValue("ApplicantName"));
                Assert.AreEqual("Hook", resume3.GetFieldValue("ApplicantSurname"));
                Assert.AreEqual("5555-4444", resume3.GetFieldValue("PhoneNumber"));
                Assert.AreEqual("bhook@evledex", resume3.GetFieldValue("Upn"));
                Assert.AreEqual(false, bool.Parse(resume3.GetFieldValue("IsVideoAvailable")));
            }

            // The tenant 2 repository is requested from tenant1Provider but with tenantId2, so the
            // tenant comes from the argument rather than from the provider that wrote resume 2.
            using (var repository = tenant1Provider.GetDataRepository(tenantId2))
            {
                GenericExtensibleEntity resume2 = repository.GetById(resume2Id);
                Assert.IsNotNull(resume2);
                Assert.AreEqual("Info Additional", resume2.GetFieldValue("AdditionalInfo"));
                Assert.AreEqual("Redmond", resume2.GetFieldValue("Address"));
                Assert.AreEqual("Joe", resume2.GetFieldValue("ApplicantName"));
                Assert.AreEqual("Hank1", resume2.GetFieldValue("ApplicantSurname"));
                Assert.AreEqual("5555-5555", resume2.GetFieldValue("PhoneNumber"));
                Assert.AreEqual("admin@fenvilor", resume2.GetFieldValue("Upn"));
                Assert.AreEqual(false, bool.Parse(resume2.GetFieldValue("IsVideoAvailable")));
            }


            #endregion

            // Alert the tenants number
            MessageBox.Show("tenants: evledex" + val + " and fenvilor" + val);
        }
    }
}
