/*
 * A dialog for picking an installer language. It builds its own LanguageViewModel from the
 * starting culture name and sets it as the DataContext first, so the XAML bindings have it from
 * the start. Callers read the choice through ViewModel after OK closes the dialog with a true
 * result.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace InstallerUI.Views
{
    public partial class LanguageWindow : Window
    {
        public LanguageWindow(string currentLanguageName)
        {
            DataContext = new LanguageViewModel(currentLanguageName);

            InitializeComponent();
        }

        public LanguageViewModel ViewModel => (LanguageViewModel)DataContext;

        private void LanguageWindow_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                // DragMove throws unless the left button is pressed, hence the check.
                DragMove();
            }
        }

        private void LanguageWindow_OnClosing(object sender, CancelEventArgs e)
        {
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window shown with ShowDialog and makes that call
            // return true.
            DialogResult = true;
        }
    }
}
