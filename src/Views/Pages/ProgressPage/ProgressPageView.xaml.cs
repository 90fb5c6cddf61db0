namespace InstallerUI.Views.Pages.ProgressPage
{
    /// <summary>
    /// Interaction logic for ProgressPageView.xaml
    /// </summary>
    public partial class ProgressPageView : System.Windows.Controls.UserControl
    {
        public ProgressPageView(WizardViewModel wizardViewModel)
        {
            DataContext = new ProgressPageViewModel(wizardViewModel);
            InitializeComponent();
        }
    }
}
