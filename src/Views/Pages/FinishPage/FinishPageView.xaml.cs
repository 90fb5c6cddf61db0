/*
 * Finish page view, which builds its view model over the shared wizard state and then loads its
 * XAML.
 */
using System.Windows.Controls;

namespace InstallerUI.Views.Pages.FinishPage
{
    /// <summary>
    /// Interaction logic for FinishPageView.xaml
    /// </summary>
    public partial class FinishPageView : UserControl
    {
        public FinishPageView(WizardViewModel wizardViewModel)
        {
            DataContext = new FinishPageViewModel(wizardViewModel);
            InitializeComponent();
        }
    }
}
