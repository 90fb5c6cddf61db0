/*
 * Configuration page that only enables Cancel, Back and Next on top of its base.
 */
namespace InstallerUI.Views.Pages.ConfigurationPage
{
    public class ConfigurationPageViewModel : PageViewModel
    {
        public ConfigurationPageViewModel(WizardViewModel wizardViewModel) : base(wizardViewModel)
        {
            CanCancel = true;
            CanGoToPreviousPage = true;
            CanGoToNextPage = true;
        }
    }
}
