/*
 * WPF page code-behind that wraps the wizard view model it is given in a page-specific view model.
 */
using System.Windows.Controls;

namespace InstallerUI.Views.Pages.AdvancedConfigurationPage
{
    /// <summary>
    /// Interaction logic for AdvancedConfigurationPageView.xaml
    /// </summary>
    public partial class AdvancedConfigurationPageView : UserControl
    {
        public AdvancedConfigurationPageView(WizardViewModel wizardViewModel)
        {
            // Set before InitializeComponent so XAML bindings find it as they load.
            DataContext = new AdvancedConfigurationViewModel(wizardViewModel);
            InitializeComponent();
        }
    }
}
