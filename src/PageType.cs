/*
 * Names each installer page; values follow declaration order, so WelcomePage is 0 and None is 7.
 */
namespace InstallerUI
{
    public enum PageType
    {
        WelcomePage,
        LicensePage,
        AdvancedConfigurationPage,
        ConfigurationPage,
        ProgressPage,
        FinishPage,
        FinishErrorPage,
        None,
        BootstrapperUpdateCheckPage,
        BootstrapperUpdateAvailablePage,
        UninstallPreferences,
        UninstallNik6NonparallelVersionsPage
     }
}
