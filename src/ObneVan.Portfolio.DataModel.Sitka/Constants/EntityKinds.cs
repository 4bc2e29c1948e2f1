/*
 * Kind names passed when generic entities are built during provisioning, one for each record type
 * stored in the metadata repository. The main-menu kind is written as a literal where it is used.
 */
namespace ObneVan.Portfolio.DataModel.Sitka.Constants
{
    public static class EntityKinds
    {
        public const string TenantEntityKind = "Tenant";
        public const string EntityDefFieldKind = "EntityDefField";
        public const string ViewDefFieldKind = "ViewDefField";
        public const string StyleKind = "Style";
        public const string WorkflowEntityKind = "WorkflowDef";
        public const string RuleSetEntityKind = "RuleSetDef";
        public const string AuthorizationKind = "Authorization";
    }
}
