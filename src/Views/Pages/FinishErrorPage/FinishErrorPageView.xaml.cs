/*
 * Error finish page view. It sets its own view model over the shared wizard state as DataContext
 * before loading its XAML.
 */
using System.Windows.Controls;

namespace InstallerUI.Views.Pages.FinishErrorPage
{
    /// <summary>
    /// Interaction logic for FinishErrorPageView.xaml
    /// </summary>
    public partial class FinishErrorPageView : UserControl
    {
        public FinishErrorPageView(WizardViewModel wizardViewModel)
        {
            DataContext = new FinishErrorPageViewModel(wizardViewModel);
            InitializeComponent();
        }
    }
}
