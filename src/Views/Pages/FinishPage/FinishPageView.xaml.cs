namespace InstallerUI.Views.Pages.FinishPage
{
    /// <summary>
    /// Interaction logic for FinishPageView.xaml
    /// </summary>
    public partial class FinishPageView : System.Windows.Controls.UserControl
    {
        public FinishPageView(WizardViewModel wizardViewModel)
        {
            DataContext = new FinishPageViewModel(wizardViewModel);
            InitializeComponent();
        }
    }
}
