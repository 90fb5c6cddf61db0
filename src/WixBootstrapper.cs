/*
 * The bootstrapper application that Burn loads through the assembly attribute. Run picks a UI
 * culture from the system and lets the user confirm a language in a modal dialog. It then builds
 * the wizard view model and window, starts detection and pumps the WPF dispatcher until the window
 * closes. Finally it quits the engine with the wizard's last status. The properties read engine
 * variables on demand.
 */
using System.Globalization;
using System.Windows.Interop;
using System.Windows.Threading;
using InstallerUI;
using InstallerUI.Common;
using InstallerUI.Views;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

[assembly: BootstrapperApplication(typeof(WixBootstrapper))]

namespace InstallerUI
{
    /// <summary>
    /// The managed bootstrapper application that Burn creates; Run shows the wizard on Burn's UI
    /// thread.
    /// </summary>
    public class WixBootstrapper : BootstrapperApplication
    {
        private RegistryUtils _registryUtils;

        public string BundleName
        {
            get { return Engine.StringVariables["WixBundleName"]; }
        }

        public string NikLink
        {
            // Formats the bracketed reference through the engine, which gives the NikLink
            // variable's value.
            get { return Engine.FormatString("[NikLink]"); }
        }

        public LaunchAction IncomingLaunchAction
        {
            get { return Command.Action; }
        }

        public string InstallerVersion { get; set; }

        /// <summary>
        /// Made on first use, because the engine is set only after construction.
        /// </summary>
        public RegistryUtils registryUtils
        {
            get { return _registryUtils ?? (_registryUtils = new RegistryUtils(BundleName)); }
        }

        protected override void Run()
        {
            var languageName = InstallerLocalUtils.getInstallerLanguage(CultureInfo.CurrentUICulture.Name);
            Localization.Culture = new CultureInfo(languageName);

            var languageWindow = new LanguageWindow(languageName);
            // A cancelled or closed dialog gives false or null, which keeps the culture taken from
            // the system.
            if (languageWindow.ShowDialog() == true)
            {
                Localization.Culture = new CultureInfo(languageWindow.ViewModel.CurrentLanguageName);
            }

            var wizard = new WizardViewModel(this);
            var window = new WizardWindow(wizard);
            var dispatcher = Dispatcher.CurrentDispatcher;
            window.Closed += (sender, e) => dispatcher.InvokeShutdown();
            window.Show();
            // The handle exists only after Show; Apply reads it later from the wizard.
            wizard.WindowHandle = new WindowInteropHelper(window).Handle;

            Engine.Detect();
            Dispatcher.Run();
            Engine.Quit(wizard.Status);
        }
    }
}
