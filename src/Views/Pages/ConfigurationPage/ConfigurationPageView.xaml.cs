using System.Windows;
using System.Windows.Controls;
using InstallerUI.Views.Pages.AdvancedConfigurationPage;

namespace InstallerUI.Views.Pages.ConfigurationPage
{
    /// <summary>
    /// Interaction logic for ConfigurationPageView.xaml
    /// </summary>
    public partial class ConfigurationPageView : System.Windows.Controls.UserControl
    {
        public ConfigurationPageView(WizardViewModel wizardViewModel)
        {
            // The page holds no state of its own; its view model receives the shared wizard state.
            DataContext = new ConfigurationPageViewModel(wizardViewModel);
            InitializeComponent();
        }
    }
}
