/*
 * Holds the string constants for the Sitka data model: entity field names, entity kind names, and
 * query templates written as "where" clauses over an entity e. The templates filter entities by
 * their Kind and by indexed field values, and take {0} and {1} placeholders in composite-format
 * style for values such as a tenant id or credential.
 */
namespace Ixrovel.Runtime.DataModel.Sitka.Constants
{
    public static class EntityFields
    {
        public const string TenantId = "TenantId";
        public const string Name = "Name";
        public const string ActionId = "ActionId";
        public const string Credential = "Credential";
        public const string Uri = "Uri";
        public const string Description = "Description";
        public const string IsSystem = "IsSystem";
        public const string EntityDefId = "EntityDefId";
        /// <summary>
        /// The stored field name is "TypeId", so this constant's name and value differ, and lookups
        /// must use the value.
        /// </summary>
        public const string EntityDefFieldTypeId = "TypeId";
        public const string EntityDefFieldIsShared = "IsShared";
        /// <summary>
        /// The value spells out "ApplicationForm", unlike the shortened constant name.
        /// </summary>
        public const string EntityDefFieldIsVisibleFromAppForm = "IsVisibleFromApplicationForm";
        public const string Label = "Label";
        public const string ViewDefId = "ViewDefId";
        public const string Ordinal = "Ordinal";
        public const string Alias = "Alias";
    }

    /// <summary>
    /// With no access modifier, this class and its internal members are visible only inside this
    /// assembly.
    /// </summary>
    static class EntityKinds
    {
        internal const string Action = "Action";
        internal const string Authorization = "Authorization";
        internal const string Type = "Type";
        internal const string EntityDef = "EntityDef";
        internal const string ViewDef = "ViewDef";
        internal const string ViewDefField = "ViewDefField";
        internal const string EntityDefField = "EntityDefField";
    }

    static class SitkaAuthorizationQueries
    {
        /// <summary>
        /// {0} is the credential and {1} the tenant id, both inside quotes so they are compared as
        /// strings.
        /// </summary>
        internal const string GetAuthorizationsByCredential =
            "where e.Kind==\"Authorization\" && e[\"Credential\"]==\"{0}\" && e[\"TenantId\"]==\"{1}\"";

        internal const string GetSystemActions =
            "where e.Kind==\"Action\" && e[\"IsSystem\"]==true";
    }



    static class SitkaMetadataQueries
    {

        internal const string GetEntityDefByName =
          "where e.Kind==\"EntityDef\" && e[\"Name\"]==\"{0}\"";

        /// <summary>
        /// There is no Kind filter here, so any entity whose Alias matches is returned.
        /// </summary>
        internal const string GetTenantByAlias =
            "where e[\"Alias\"]==\"{0}\"";

        internal const string GetEntityDefList =
            "where e.Kind==\"EntityDef\"";

        internal const string GetViewDefList =
            "where e.Kind==\"ViewDef\"";

        internal const string GetTypeList =
            "where e.Kind==\"Type\"";

        internal const string GetInstancesFields =
            "where e[\"Id\"]==\"{0}\"";

        internal const string GetEntityDefFields =
            "where e.Kind==\"EntityDefField\" && e[\"EntityDefId\"]==\"{0}\" && e[\"TenantId\"]==\"{1}\"";

        internal const string GetViewDefFields =
            "where e.Kind==\"ViewDefField\" && e[\"ViewDefId\"]==\"{0}\" && e[\"TenantId\"]==\"{1}\"";

        /// <summary>
        /// The Kind itself is a placeholder; for example, formatting with "ViewDef" and a tenant id
        /// selects that tenant's view definitions.
        /// </summary>
        internal const string GetEntityDefByTenant =
            "where e.Kind==\"{0}\" && e[\"TenantId\"]==\"{1}\"";
        
        internal const string GetTenants =
            "where e.Kind==\"Tenant\"";
    }

    static class SitkaPresentationQueries
    {

        /// <summary>
        /// {1} is not quoted, so whatever is substituted is compared as a bare literal rather than
        /// a string.
        /// </summary>
        internal const string GetMainMenuByTenantIdAndPublicity =
            "where e.Kind==\"MainMenu\" && e[\"TenantId\"]==\"{0}\" && e[\"IsPublic\"]=={1}";

        internal const string GetMainMenuByTenantId =
            "where e.Kind==\"MainMenu\" && e[\"TenantId\"]==\"{0}\" ";

        internal const string GetStyleByTenantId =
            "where e.Kind==\"Style\" && e[\"TenantId\"]==\"{0}\" ";


    }
}
