namespace InstallerUI.Views.Pages.WelcomePage
{
    /// <summary>
    /// Interaction logic for WelcomePageView.xaml
    /// </summary>
    public partial class WelcomePageView : System.Windows.Controls.UserControl
    {
        public WelcomePageView(WizardViewModel wizardViewModel)
        {
            DataContext = new WelcomePageViewModel(wizardViewModel);
            InitializeComponent();
        }
    }
}
