/*
 * Manifest resource name of the embedded main-menu XML that is read during provisioning.
 */
namespace ObneVan.Portfolio.DataModel.Sitka.Constants
{
    public static class Presentation
    {
        public const string MainMenuXml = "ObneVan.Portfolio.DataModel.Sitka.Resources.MainMenu.xml";
    }
}
