/*
 * Welcome page view. It sets a fresh welcome view model over the shared wizard state as its
 * DataContext before loading its XAML.
 */
using System.Windows.Controls;

namespace InstallerUI.Views.Pages.WelcomePage
{
    /// <summary>
    /// Interaction logic for WelcomePageView.xaml
    /// </summary>
    public partial class WelcomePageView : UserControl
    {
        public WelcomePageView(WizardViewModel wizardViewModel)
        {
            DataContext = new WelcomePageViewModel(wizardViewModel);
            InitializeComponent();
        }
    }
}
