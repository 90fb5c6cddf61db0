/*
 * Progress page view. Each time the window shows this page it makes a new view model, which
 * subscribes to the engine's events afresh.
 */
using System.Windows.Controls;

namespace InstallerUI.Views.Pages.ProgressPage
{
    /// <summary>
    /// Interaction logic for ProgressPageView.xaml
    /// </summary>
    public partial class ProgressPageView : UserControl
    {
        public ProgressPageView(WizardViewModel wizardViewModel)
        {
            DataContext = new ProgressPageViewModel(wizardViewModel);
            InitializeComponent();
        }
    }
}
