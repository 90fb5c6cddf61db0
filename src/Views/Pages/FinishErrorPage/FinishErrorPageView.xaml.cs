namespace InstallerUI.Views.Pages.FinishErrorPage
{
    /// <summary>
    /// Interaction logic for FinishErrorPageView.xaml
    /// </summary>
    public partial class FinishErrorPageView : System.Windows.Controls.UserControl
    {
        public FinishErrorPageView(WizardViewModel wizardViewModel)
        {
            DataContext = new FinishErrorPageViewModel(wizardViewModel);
            InitializeComponent();
        }
    }
}
