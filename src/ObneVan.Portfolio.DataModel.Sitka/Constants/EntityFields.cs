/*
 * Field names used to build and read generic entities while a tenant is provisioned.
 * GenericNameField and WorkflowNameField share the value "Name", so both address the same field.
 * The account id and key fields are added only when streaming is provisioned for a tenant that
 * already exists.
 */
namespace ObneVan.Portfolio.DataModel.Sitka.Constants
{
    public static class EntityFields
    {
        public const string GenericNameField = "Name";
        public const string TenantAliasField = "Alias";
        public const string TenantSilverlightAccountIdField = "SilverlightAccountId";
        public const string TenantSilverlightAccountKeyField = "SilverlightAccountKey";
        public const string TenantStyleField = "Style";
        public const string TenantIdField = "TenantId";
        public const string WorkflowNameField = "Name";
        public const string WorkflowXomlField = "Xoml";
        public const string RuleSetMarkupField = "Markup";
        public const string ActionIdField = "ActionId";
        public const string CredentialField = "Credential";
        public const string TenantLayoutField = "Layout";
    }
}
