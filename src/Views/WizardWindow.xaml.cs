/*
 * Hosts the wizard's pages. Whenever the view model announces CurrentPageType, the window builds a
 * fresh page view for that type on its own thread and puts it in PageHost. Its Cancel button asks
 * for confirmation before quitting the engine with the cancel exit code.
 */
using System.Windows;
using InstallerUI.Views.Pages.AdvancedConfigurationPage;
using InstallerUI.Views.Pages.ConfigurationPage;
using InstallerUI.Views.Pages.FinishErrorPage;
using InstallerUI.Views.Pages.FinishPage;
using InstallerUI.Views.Pages.ProgressPage;
using InstallerUI.Views.Pages.WelcomePage;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace InstallerUI.Views
{
    /// <summary>
    /// Interaction logic for WizardWindow.xaml
    /// </summary>
    public partial class WizardWindow : Window
    {
        /// <summary>
        /// The exit code of a setup that the user cancelled.
        /// </summary>
        private const int UserCancelledExitCode = 1602;

        public WizardWindow(WizardViewModel wizardViewModel)
        {
            DataContext = wizardViewModel;
            InitializeComponent();

            // Engine events change the page from Burn's thread.
            wizardViewModel.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(WizardViewModel.CurrentPageType))
                {
                    // Invoke blocks the calling thread until the page is built, so the new page's
                    // view model is already subscribed to engine events when the caller goes on,
                    // for example into Plan.
                    Dispatcher.Invoke(ShowCurrentPage);
                }
            };
        }

        public WizardViewModel ViewModel => (WizardViewModel)DataContext;

        private void ShowCurrentPage()
        {
            // A page type with no case, such as None, leaves the current content in place.
            switch (ViewModel.CurrentPageType)
            {
                case PageType.WelcomePage:
                    PageHost.Content = new WelcomePageView(ViewModel);
                    break;
                case PageType.ConfigurationPage:
                    PageHost.Content = new ConfigurationPageView(ViewModel);
                    break;
                case PageType.AdvancedConfigurationPage:
                    PageHost.Content = new AdvancedConfigurationPageView(ViewModel);
                    break;
                case PageType.ProgressPage:
                    PageHost.Content = new ProgressPageView(ViewModel);
                    break;
                case PageType.FinishPage:
                    PageHost.Content = new FinishPageView(ViewModel);
                    break;
                case PageType.FinishErrorPage:
                    PageHost.Content = new FinishErrorPageView(ViewModel);
                    break;
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // The dialog text comes from the launch action in Burn's command, not from the
            // wizard's LaunchAction property.
            var body = ViewModel.Bootstrapper.IncomingLaunchAction == LaunchAction.Uninstall
                ? Localization.CancelUninstallDialogBody
                : Localization.CancelInstallDialogBody;
            if (MessageBox.Show(this, body, Localization.CancelDialogTitle, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                // Answering No does nothing; Yes ends the bundle with exit code 1602 whatever page
                // is showing.
                ViewModel.Bootstrapper.Engine.Quit(UserCancelledExitCode);
            }
        }
    }
}
