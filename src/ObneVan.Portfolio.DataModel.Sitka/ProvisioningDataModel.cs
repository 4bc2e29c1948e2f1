/*
 * Seeds the metadata for a new tenant. PerformModulesProvisioning opens one metadata repository
 * from the factory and inserts, in order: a default style, the tenant record that points at it,
 * the default position field and view definitions, the per-credential authorizations, two workflow
 * definitions, a rule set wired to those workflows' ids, and the main-menu entries. After the
 * repository is disposed it calls ContainerManager.CreateContainer with the tenant id. Workflow,
 * rule-set and menu content come from XML resources embedded in this assembly.
 * ProvisionSilverlightStreaming is a separate, later step that adds account fields to the tenant
 * record already stored under that tenant id.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using ObneVan.Portfolio.DataModel.Sitka.Constants;
using Ixrovel.Runtime.Common;
using Ixrovel.Runtime.Sitka.ServiceAgent;
using Ixrovel.Runtime.Sitka.ServiceAgent.Entities;
using Ixrovel.Runtime.Sitka.ServiceAgent.Managers;
using System.Collections.ObjectModel;

namespace ObneVan.Portfolio.DataModel.Sitka
{
    public class ProvisioningDataModel
    {
        /// <summary>
        /// Source of the metadata repository. Each public method opens its own repository from it
        /// and disposes that repository when it is done.
        /// </summary>
        IRepositoryFactory repositoryFactory;

        public ProvisioningDataModel(IRepositoryFactory factory)
        {
            this.repositoryFactory = factory;
        }

        /// <summary>
        /// Falls back to GenericRepositoryFactory. The other constructor lets a caller supply a
        /// different factory.
        /// </summary>
        public ProvisioningDataModel()
        {
            this.repositoryFactory = new GenericRepositoryFactory();
        }

        /// <summary>
        /// Writes one Authorization entity, under a fresh Guid, that grants one credential one
        /// action for the tenant. Nothing checks for an existing grant, so repeating the same pair
        /// inserts a duplicate row.
        /// </summary>
        private static void AddAuthorization(string actionId, Guid tenantId, string credential, Repository<GenericExtensibleEntity> repository)
        {
            GenericExtensibleEntity authorization = new GenericExtensibleEntity(EntityKinds.AuthorizationKind, Guid.NewGuid());
            authorization.Fields.Add(new Field(EntityFields.TenantIdField, tenantId.ToString()));
            authorization.Fields.Add(new Field(EntityFields.ActionIdField, actionId));
            authorization.Fields.Add(new Field(EntityFields.CredentialField, credential));
            repository.Insert(authorization);
        }

        /// <summary>
        /// Each ActionIds list is paired with one credential. The ProvisioningRecruiting actions
        /// also go to the Administrator credential, so an action that appears in both administrator
        /// lists gets two Authorization rows.
        /// </summary>
        private static void AuthorizationProvisioning(Guid tenantId, Repository<GenericExtensibleEntity> repository)
        {
            foreach (string actionId in ActionIds.ProvisioningRuntimeActionsAdministrator)
            {
                AddAuthorization(actionId, tenantId, EntityFieldValues.CredentialAdministrator, repository);
            }
            foreach (string actionId in ActionIds.ProvisioningRuntimeActionsApplyForAJob)
            {
                AddAuthorization(actionId, tenantId, EntityFieldValues.CredentialApplyForAJob, repository);
            }
            foreach (string actionId in ActionIds.ProvisioningRuntimeActionsConfigureAndCustomize)
            {
                AddAuthorization(actionId, tenantId, EntityFieldValues.CredentialConfigureAndCustomize, repository);
            }
            foreach (string actionId in ActionIds.ProvisioningRuntimeActionsEvaluateCandidate)
            {
                AddAuthorization(actionId, tenantId, EntityFieldValues.CredentialEvaluateCandidate, repository);
            }
            foreach (string actionId in ActionIds.ProvisioningRuntimeActionsManageUsersAndRoles)
            {
                AddAuthorization(actionId, tenantId, EntityFieldValues.CredentialManageUsersAndRoles, repository);
            }
            foreach (string actionId in ActionIds.ProvisioningRuntimeActionsOpenPosition)
            {
                AddAuthorization(actionId, tenantId, EntityFieldValues.CredentialOpenPosition, repository);
            }
            foreach (string actionId in ActionIds.ProvisioningRecruiting)
            {
                AddAuthorization(actionId, tenantId, EntityFieldValues.CredentialAdministrator, repository);
            }
        }

        /// <summary>
        /// The caller supplies the tenant id and both workflow ids; none of them are generated
        /// here.
        /// </summary>
        public void PerformModulesProvisioning(Guid tenantId, string tenantName, string tenantAlias, Guid workflowShortId, Guid workflowLongId)
        {
            using (Repository<GenericExtensibleEntity> metadataRepository = repositoryFactory.MetadataRepository)
            {
                // The style is inserted first because the tenant's Style field stores this style's
                // generated Id.
                GenericExtensibleEntity defaultStyle = GetDefaultStyleEntity(tenantId);
                metadataRepository.Insert(defaultStyle);

                // The tenant entity uses tenantId itself as its id, and
                // ProvisionSilverlightStreaming later finds the record with GetById on that id.
                GenericExtensibleEntity tenant = new GenericExtensibleEntity(EntityKinds.TenantEntityKind, tenantId);
                tenant.Fields.Add(new Field(EntityFields.GenericNameField, tenantName));
                tenant.Fields.Add(new Field(EntityFields.TenantAliasField, tenantAlias));
                tenant.Fields.Add(new Field(EntityFields.TenantStyleField, defaultStyle.Id.ToString()));
                tenant.Fields.Add(new Field(EntityFields.TenantLayoutField, EntityFieldValues.TenantLayoutDefault));
                metadataRepository.Insert(tenant);

                // Twelve entities come back: four field definitions, each followed by its search
                // view field and its detail view field.
                Collection<GenericExtensibleEntity> defaultPositionCollection = GetDefaultPosition(tenantId.ToString(), EntityFieldValues.PositionId);
                foreach (GenericExtensibleEntity entity in defaultPositionCollection)
                {
                   metadataRepository.Insert(entity);
                }

                AuthorizationProvisioning(tenantId, metadataRepository);

                // The caller's workflow ids become the ids of the workflow entities. The same ids
                // are substituted into the rule set next, so the rule set refers to exactly these
                // two definitions.
                InsertWorkflowDefault(workflowShortId, metadataRepository, Workflow.ShortWorkflowDefinition, EntityFieldValues.WorkflowShortName, tenantId);
                InsertWorkflowDefault(workflowLongId, metadataRepository, Workflow.LongWorkflowDefinition, EntityFieldValues.WorkflowLongName, tenantId);

                InsertRuleSetDefault(tenantId, metadataRepository, workflowLongId, workflowShortId);

                InsertMainMenuDefault(tenantId, tenantAlias, metadataRepository);
            }

            // Runs only after the using block has disposed the repository, and is not reached if
            // any insert above throws.
            ContainerManager.CreateContainer(tenantId.ToString());
        }

        private static void InsertMainMenuDefault(Guid tenantId, string tenantAlias, Repository<GenericExtensibleEntity> repository)
        {
            // GetManifestResourceStream returns null when the name is not embedded, and the
            // StreamReader constructor then throws ArgumentNullException.
            Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(Presentation.MainMenuXml);
            XDocument document;
            using (StreamReader reader = new StreamReader(stream)) { document = XDocument.Load(reader); }
            // The query is lazy and runs in the foreach below. The explicit casts throw when
            // isPublic or ordinal is missing or cannot be parsed. A missing description or uri
            // becomes null instead.
            var mainMenu = from e in document.Element("Menus").Elements("mainmenu")
                           select new
                           {
                               Description = (string)e.Attribute("description"),
                               IsPublic = (bool)e.Attribute("isPublic"),
                               Ordinal = (int)e.Attribute("ordinal"),
                               UrlFormat = (string)e.Attribute("uri")
                           };

            foreach (var m in mainMenu)
            {
                GenericExtensibleEntity entity = new GenericExtensibleEntity("MainMenu", Guid.NewGuid());
                entity.Fields.Add(new Field(EntityFields.TenantIdField, tenantId.ToString()));
                entity.Fields.Add(new Field("Description", m.Description));
                entity.Fields.Add(new Field("IsPublic", m.IsPublic));
                // Invariant culture keeps the stored digits independent of the current culture.
                entity.Fields.Add(new Field("Ordinal", m.Ordinal.ToString(CultureInfo.InvariantCulture)));

                string url = string.Empty;
                // Trim lets a description padded with spaces still match. The two named entries
                // keep their uri unchanged. Every other uri is treated as a format string whose
                // {0} takes the tenant alias; for example, "/{0}/Home" with alias "north" becomes
                // "/north/Home".
                switch(m.Description.Trim())
                {
                    case "Careers":
                    case "Configuration and Customization":
                        {
                            url = m.UrlFormat;
                            break;
                        }
                    default:
                        {
                            url = string.Format(CultureInfo.InvariantCulture, m.UrlFormat, tenantAlias);
                            break;
                        }
                }

                entity.Fields.Add(new Field("Url", url));
                repository.Insert(entity);
            }
        }

        private static void InsertRuleSetDefault(Guid tenantId, Repository<GenericExtensibleEntity> repository,
            Guid workflowLongId, Guid workflowShortId)
        {
            Stream stream = Assembly.GetExecutingAssembly()
                .GetManifestResourceStream(Workflow.RuleSetDefinition);
            string markup = string.Empty;
            using (StreamReader reader = new StreamReader(stream)) { markup = reader.ReadToEnd(); }
            // Literal Replace, unlike string.Format, leaves any other braces in the markup alone.
            // Every "{0}" becomes the long workflow id and every "{1}" the short one, each in the
            // default 36-character hyphenated Guid form.
            markup = markup.Replace("{0}", workflowLongId.ToString())
                .Replace("{1}", workflowShortId.ToString());
            // Unlike the workflows, the rule set gets a fresh id, and nothing else here refers to
            // it.
            GenericExtensibleEntity ruleSetDef = new GenericExtensibleEntity(EntityKinds.RuleSetEntityKind, Guid.NewGuid());
            ruleSetDef.Fields.Add(new Field(EntityFields.TenantIdField, tenantId.ToString()));
            ruleSetDef.Fields.Add(new Field(EntityFields.RuleSetMarkupField, markup));
            repository.Insert(ruleSetDef);
        }

        private static void InsertWorkflowDefault(Guid workflowId, Repository<GenericExtensibleEntity> repository,
            string workflowDefFile, string workflowName, Guid tenantId)
        {
            Stream stream = Assembly.GetExecutingAssembly()
                .GetManifestResourceStream(workflowDefFile);
            string xoml = string.Empty;
            // The workflow XOML is stored exactly as embedded, with no substitution.
            using (StreamReader reader = new StreamReader(stream)) { xoml = reader.ReadToEnd(); }
            GenericExtensibleEntity workflowDef = new GenericExtensibleEntity(EntityKinds.WorkflowEntityKind, workflowId);
            workflowDef.Fields.Add(new Field(EntityFields.TenantIdField, tenantId.ToString()));
            workflowDef.Fields.Add(new Field(EntityFields.WorkflowNameField, workflowName));
            workflowDef.Fields.Add(new Field(EntityFields.WorkflowXomlField, xoml));
            repository.Insert(workflowDef);
        }

        /// <summary>
        /// Needs a tenant record that PerformModulesProvisioning has already stored under tenantId.
        /// </summary>
        public void ProvisionSilverlightStreaming(Guid tenantId, string silverlightAccountId,
            string silverlightAccountKey)
        {
            using (Repository<GenericExtensibleEntity> repository = repositoryFactory.MetadataRepository)
            {
                GenericExtensibleEntity tenant = repository.GetById(tenantId);
                // An unknown tenant id is ignored silently: nothing is written and no exception is
                // raised.
                if (tenant != null)
                {
                    tenant.Fields.Add(new Field(EntityFields.TenantSilverlightAccountIdField, silverlightAccountId));
                    tenant.Fields.Add(new Field(EntityFields.TenantSilverlightAccountKeyField, silverlightAccountKey));
                    repository.Update(tenant);
                }
            }
        }

        /// <summary>
        /// Builds the position fields for the entity definition entityDefId and their view fields,
        /// without saving any of them. The caller inserts them in the returned order.
        /// </summary>
        private Collection<GenericExtensibleEntity> GetDefaultPosition(string tenantId, string entityDefId)
        {
            Collection<GenericExtensibleEntity> entities = new Collection<GenericExtensibleEntity>();
            // Each field definition's Name and TenantId must be set before GetViewField is called,
            // because the view fields copy both values from it.
            GenericExtensibleEntity entityDefCode = new GenericExtensibleEntity(EntityKinds.EntityDefFieldKind, Guid.NewGuid());
            entityDefCode.Fields.Add(new Field("EntityDefId", entityDefId));
            entityDefCode.Fields.Add(new Field(EntityFields.GenericNameField, "code"));
            entityDefCode.Fields.Add(new Field("TypeId", "fa564e7c-f59b-480f-a768-a1d02a34e32c"));
            entityDefCode.Fields.Add(new Field("IsShared", true));
            entityDefCode.Fields.Add(new Field(EntityFields.TenantIdField, tenantId));
            entities.Add(entityDefCode);

            // Ordinal is the field's position in both views: code 0, postedOn 1, title 2, location
            // 3.
            entities.Add(GetViewField(entityDefCode, 0, EntityFieldValues.JobSearchViewId));
            entities.Add(GetViewField(entityDefCode, 0, EntityFieldValues.JobDetailViewId));

            GenericExtensibleEntity entityDefPostedOn = new GenericExtensibleEntity(EntityKinds.EntityDefFieldKind, Guid.NewGuid());
            entityDefPostedOn.Fields.Add(new Field("EntityDefId", entityDefId));
            entityDefPostedOn.Fields.Add(new Field(EntityFields.GenericNameField, "postedOn"));
            entityDefPostedOn.Fields.Add(new Field("TypeId", "018d42ba-ca23-4e15-9c01-e941c86dd36f"));
            entityDefPostedOn.Fields.Add(new Field("IsShared", true));
            entityDefPostedOn.Fields.Add(new Field(EntityFields.TenantIdField, tenantId));
            entities.Add(entityDefPostedOn);

            entities.Add(GetViewField(entityDefPostedOn, 1, EntityFieldValues.JobSearchViewId));
            entities.Add(GetViewField(entityDefPostedOn, 1, EntityFieldValues.JobDetailViewId));
            
            GenericExtensibleEntity entityDefTitle = new GenericExtensibleEntity(EntityKinds.EntityDefFieldKind, Guid.NewGuid());
            entityDefTitle.Fields.Add(new Field("EntityDefId", entityDefId));
            entityDefTitle.Fields.Add(new Field(EntityFields.GenericNameField, "title"));
            entityDefTitle.Fields.Add(new Field("TypeId", "b44a04ca-3426-4c8d-9fc0-431de22d6f4e"));
            entityDefTitle.Fields.Add(new Field("IsShared", true));
            entityDefTitle.Fields.Add(new Field(EntityFields.TenantIdField, tenantId));
            entities.Add(entityDefTitle);

            entities.Add(GetViewField(entityDefTitle, 2, EntityFieldValues.JobSearchViewId));
            entities.Add(GetViewField(entityDefTitle, 2, EntityFieldValues.JobDetailViewId));

            // location has the same TypeId as title, but it is the only field with IsShared set to
            // false.
            GenericExtensibleEntity entityDefLocation = new GenericExtensibleEntity(EntityKinds.EntityDefFieldKind, Guid.NewGuid());
            entityDefLocation.Fields.Add(new Field("EntityDefId", entityDefId));
            entityDefLocation.Fields.Add(new Field(EntityFields.GenericNameField, "location"));
            entityDefLocation.Fields.Add(new Field("TypeId", "b44a04ca-3426-4c8d-9fc0-431de22d6f4e"));
            entityDefLocation.Fields.Add(new Field("IsShared", false));
            entityDefLocation.Fields.Add(new Field(EntityFields.TenantIdField, tenantId));
            entities.Add(entityDefLocation);

            entities.Add(GetViewField(entityDefLocation, 3, EntityFieldValues.JobSearchViewId));
            entities.Add(GetViewField(entityDefLocation, 3, EntityFieldValues.JobDetailViewId));

            return entities;
        }

        /// <summary>
        /// Name and Label both take the field definition's Name, TenantId is copied from it, and
        /// the ordinal is stored as an invariant-culture string. For example, the postedOn
        /// definition with ordinal 1 gives Name and Label "postedOn" and Ordinal "1".
        /// </summary>
        private GenericExtensibleEntity GetViewField(GenericExtensibleEntity entityField, int ordinal, string viewDefId)
        {
            GenericExtensibleEntity viewDefField = new GenericExtensibleEntity(EntityKinds.ViewDefFieldKind, Guid.NewGuid());
            viewDefField.Fields.Add(new Field("ViewDefId", viewDefId));
            viewDefField.Fields.Add(new Field(EntityFields.GenericNameField, entityField.GetFieldValue(EntityFields.GenericNameField)));
            viewDefField.Fields.Add(new Field("Label", entityField.GetFieldValue(EntityFields.GenericNameField)));
            viewDefField.Fields.Add(new Field("Ordinal", ordinal.ToString(CultureInfo.InvariantCulture)));
            viewDefField.Fields.Add(new Field(EntityFields.TenantIdField, entityField.GetFieldValue(EntityFields.TenantIdField)));
            return viewDefField;
        }

        /// <summary>
        /// Builds, but does not insert, a style with a fixed folder name and stylesheet URL under a
        /// fresh id. The caller inserts it and reuses its Id.
        /// </summary>
        private GenericExtensibleEntity GetDefaultStyleEntity(Guid tenantId)
        {
            string styleCssFolder = "allemex";
            string styleCssUrl = "http://www.allemex.example/Css/default.css";
            GenericExtensibleEntity style = new GenericExtensibleEntity(EntityKinds.StyleKind, Guid.NewGuid());
            style.Fields.Add(new Field(EntityFields.TenantIdField, tenantId.ToString()));
            style.Fields.Add(new Field(EntityFields.GenericNameField, styleCssFolder));
            style.Fields.Add(new Field("Url", styleCssUrl));
            return style;
        }
    }
}
