/*
 * Advanced configuration page with Cancel, Back and Next all enabled. Hosts returns the wizard's
 * own collection, so changes the wizard makes to it show here too.
 */
using System.Collections.ObjectModel;
using InstallerUI.Common;

namespace InstallerUI.Views.Pages.AdvancedConfigurationPage
{
    public class AdvancedConfigurationViewModel : PageViewModel
    {
        public AdvancedConfigurationViewModel(WizardViewModel wizardViewModel) : base(wizardViewModel)
        {
            CanCancel = true;
            CanGoToPreviousPage = true;
            CanGoToNextPage = true;
        }

        /// <summary>
        /// The host applications that the wizard detected.
        /// </summary>
        public ObservableCollection<HostApplicationInfo> Hosts
        {
            get { return WizardViewModel.Hosts; }
        }
    }
}
