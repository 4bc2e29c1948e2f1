/*
 * Seeds test records into remote storage by building entities as named property sets and creating
 * them through a service proxy in one of two containers. Resume records go to the data container
 * held in Container. Tenant, entity-definition and entity-definition-field records go to the
 * metadata container held in Metadata. The two container names are the only state kept. Every
 * insert builds its own tenant manager, scope and proxy, so calls can be made in any order without
 * prior setup on this object.
 */
using System;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using ObneVan.Recruiting.Contract;
using Ixrovel.Runtime.Common;
using Ixrovel.Runtime.Sitka.ServiceAgent.Entities;
using Ixrovel.Runtime.Sitka.ServiceAgent;
using System.Collections.ObjectModel;
using Ixrovel.Runtime.Sitka.ServiceAgent.Managers;
using Ixrovel.Runtime.Sitka.ServiceGateway.SitkaClient;
using System.Data.SqlClient;
using ObneVan.Portfolio.DataModel.Sitka.Constants;
namespace ObneVan.Recruiting.DataModel.Sitka.Tests.Mocks
{
    public class DataInitialize
    {
        public string Container { get; set; }
        public string Metadata { get; set; }
        public DataInitialize(string container, string metadata)
        {
            this.Container = container;
            this.Metadata = metadata;
        }

        /// <summary>
        /// The scope pairs the data container with the authority id the tenant manager resolves for
        /// it. A new proxy is built for each call, so each insert is a separate remote Create call.
        /// Nothing here catches a failure from Create, so it reaches the calling test.
        /// </summary>
        private void InsertEntity(Entity entity)
        {
            DefaultTenantManager tenantManager = new DefaultTenantManager();
            Scope scope = new Scope();
            scope.AuthorityId = tenantManager.GetAuthorityId(this.Container);
            scope.ContainerId = this.Container;
            ISitkaSoapService proxy = SitkaProxyFactory.BuildProxy();
            proxy.Create(scope, entity);
        }

        /// <summary>
        /// Same steps as InsertEntity, but the scope and authority are taken from the metadata
        /// container instead of the data container.
        /// </summary>
        private void InsertMetadataEntity(Entity entity)
        {
            DefaultTenantManager tenantManager = new DefaultTenantManager();
            Scope scope = new Scope();
            scope.AuthorityId = tenantManager.GetAuthorityId(this.Metadata);
            scope.ContainerId = this.Metadata;
            ISitkaSoapService proxy = SitkaProxyFactory.BuildProxy();
            proxy.Create(scope, entity);
        }

        /// <summary>
        /// The caller's extra fields are added after the ten fixed resume properties, in collection
        /// order, and the finished entity is inserted once.
        /// </summary>
        public void CreateResumeInstance(Guid id, string additionalInfo, string address, string applicantName, string applicantSurname, 
            string phoneNumber, DateTime date, Guid positionId, string upn, bool isVideoAvailable, bool isVideoUploaded, Collection<Field> fields)
        {
            Entity entity = createResumeInstance(id, additionalInfo, address, applicantName, applicantSurname, phoneNumber, date, positionId, upn, isVideoAvailable, isVideoUploaded);
            foreach (Field field in fields)
            entity.Properties.Add(field.Name, field.Value);
            this.InsertEntity(entity);
        }

        public void CreateResumeInstance(Guid id, string additionalInfo, string address, string applicantName, string applicantSurname, 
            string phoneNumber, DateTime date, Guid positionId, string upn, bool isVideoAvailable, bool isVideoUploaded)
        {
            Entity entity = createResumeInstance(id, additionalInfo, address, applicantName, applicantSurname, phoneNumber, date, positionId, upn, isVideoAvailable, isVideoUploaded);
            this.InsertEntity(entity);
        }

        /// <summary>
        /// The entity is keyed by the id's string form. PositionId is also stored as a string,
        /// while Date and the two flags keep their typed values.
        /// </summary>
        private static Entity createResumeInstance(Guid id, string additionalInfo, string address, string applicantName, string applicantSurname, string phoneNumber, DateTime date, Guid positionId, string upn, bool isVideoAvailable, bool isVideoUploaded)
        {
            Entity entity = EntityManager.CreateEntity("Resume", id.ToString());
            entity.Properties.Add("AdditionalInfo", additionalInfo);
            entity.Properties.Add("Address", address);
            entity.Properties.Add("ApplicantName", applicantName);
            entity.Properties.Add("ApplicantSurname", applicantSurname);
            entity.Properties.Add("PhoneNumber", phoneNumber);
            entity.Properties.Add("Date", date);
            entity.Properties.Add("PositionId", positionId.ToString());
            entity.Properties.Add("Upn", upn);
            entity.Properties.Add("IsVideoAvailable", isVideoAvailable);
            entity.Properties.Add("IsVideoUploaded", isVideoUploaded);
            return entity;
        }


        /// <summary>
        /// The tenant is keyed by tenantId, and tenantAlias must be non-null because ToLower is
        /// called on it, so "Main" is stored as "main". Name is always the literal "name".
        /// </summary>
        public void AddTenant(string tenantId, string tenantAlias, string silverlightId, string silverlightKey)
        {
            Entity tenant = EntityManager.CreateEntity("Tenant", tenantId);
            tenant.Properties.Add("Name", "name");
            tenant.Properties.Add("Alias", tenantAlias.ToLower());
            // A null account id or key leaves the property out entirely rather than storing a null
            // value.
            if (silverlightId != null)
            {
                tenant.Properties.Add("SilverlightAccountId", silverlightId);
            }
            if (silverlightKey != null)
            {
                tenant.Properties.Add("SilverlightAccountKey", silverlightKey);
            }
            // Style gets a fresh GUID on every call, so no two tenants created here share one.
            tenant.Properties.Add("Style", Guid.NewGuid().ToString());
            tenant.Properties.Add("Layout", EntityFieldValues.TenantLayoutDefault);

            InsertMetadataEntity(tenant);
        }

        /// <summary>
        /// The definition is keyed by id, which is the value AddEntityDefField expects as
        /// entityDefId.
        /// </summary>
        public void CreateEntityDef(Guid id, string entityKind)
        {
            Entity entity = EntityManager.CreateEntity("EntityDef", id.ToString());
            entity.Properties.Add("Name", entityKind);
            InsertMetadataEntity(entity);
        }

        public void AddEntityDefField(Guid tenantId, Guid entityDefId, string name, bool isVisibleFromApplicationForm)
        {
            // The key is a new random GUID on each call, so calling this twice with the same name
            // creates two separate field records.
            Entity entity = EntityManager.CreateEntity("EntityDefField", Guid.NewGuid().ToString());
            entity.Properties.Add("Name", name);
            entity.Properties.Add("TypeId", "b44a04ca-3426-4c8d-9fc0-431de22d6f4e");
            // Each field is stored as not shared, with a fixed TypeId, and is linked to its
            // definition and tenant through string forms of their GUIDs.
            entity.Properties.Add("IsShared", false);
            entity.Properties.Add("EntityDefId", entityDefId.ToString());
            entity.Properties.Add("TenantId", tenantId.ToString());
            entity.Properties.Add("IsVisibleFromApplicationForm", isVisibleFromApplicationForm);
            InsertMetadataEntity(entity);
        }
    }
}
