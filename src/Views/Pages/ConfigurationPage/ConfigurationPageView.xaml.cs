/*
 * WPF page code-behind that binds the page to a view model built around the wizard view model its
 * creator passes in.
 */
using System.Windows.Controls;

namespace InstallerUI.Views.Pages.ConfigurationPage
{
    /// <summary>
    /// Interaction logic for ConfigurationPageView.xaml
    /// </summary>
    public partial class ConfigurationPageView : UserControl
    {
        public ConfigurationPageView(WizardViewModel wizardViewModel)
        {
            // Assigned before InitializeComponent for the same binding reason.
            DataContext = new ConfigurationPageViewModel(wizardViewModel);
            InitializeComponent();
        }
    }
}
