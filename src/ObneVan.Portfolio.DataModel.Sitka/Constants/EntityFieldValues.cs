/*
 * Fixed field values written while a tenant is provisioned. PositionId and the two view ids link
 * the default position fields to their entity and view definitions. The Credential values name the
 * roles that Authorization records grant actions to. The workflow names and the default layout
 * fill the workflow and tenant records.
 */
namespace ObneVan.Portfolio.DataModel.Sitka.Constants
{
    public static class EntityFieldValues
    {
        public const string PositionId = "750438de-31a2-4d87-b0c6-28563840947c";
        public const string JobDetailViewId = "0c7063d6-fcd7-4341-9732-3361d89da33b";
        public const string JobSearchViewId = "4453d801-2027-4e87-aebc-52aaaf507269";
        public const string CredentialAdministrator = "Administrator";
        public const string CredentialApplyForAJob = "ApplyForAJob";
        public const string CredentialConfigureAndCustomize = "ConfigureAndCustomize";
        public const string CredentialEvaluateCandidate = "EvaluateCandidate";
        public const string CredentialManageUsersAndRoles = "ManageUsersAndRoles";
        public const string CredentialOpenPosition = "OpenPosition";
        public const string WorkflowLongName = "Long Workflow";
        public const string WorkflowShortName = "Short Workflow";
        public const string TenantLayoutDefault = "0";
    }
}
