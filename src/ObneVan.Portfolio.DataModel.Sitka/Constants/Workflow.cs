/*
 * Manifest resource names of the embedded XML for the two default workflow definitions and the
 * rule set, all loaded during provisioning.
 */
namespace ObneVan.Portfolio.DataModel.Sitka.Constants
{
    public static class Workflow
    {
        public const string LongWorkflowDefinition = "ObneVan.Portfolio.DataModel.Sitka.Resources.LongWorkflow.xml";
        public const string ShortWorkflowDefinition = "ObneVan.Portfolio.DataModel.Sitka.Resources.ShortWorkflow.xml";
        public const string RuleSetDefinition = "ObneVan.Portfolio.DataModel.Sitka.Resources.RuleSet.xml";
    }
}
