/*
 * Welcome page view model: it works out the version string to show, sets the title, decides
 * whether the user must tick a risk checkbox, and on next records install or uninstall in the
 * wizard before moving on. It also reads an earlier version recorded in the registry; when that
 * version's major number differs from this installer's, it builds a download link and text for the
 * older release, which are shown during uninstall. The constructor must set InstallerVersion
 * before initPreviouslyInstalledData runs, because that method compares against it.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace InstallerUI.Views.Pages.WelcomePage
{
    public class WelcomePageViewModel : PageViewModel
    {
        public string InstallerVersion { get; set; }

        public string BundleName
        {
            get { return Bootstrapper.BundleName; }
        }

        public string NikLink
        {
            get { return Bootstrapper.NikLink; }
        }

        public override ICommand NextPageCommand { get; }

        public string Title { get; set; }
        
        private bool _understandRisks;
        public bool UnderstandRisks
        {
            get { return _understandRisks; }
            set
            {
                // Only a real change raises the notification, and during install the checkbox
                // state alone gates the next button.
                if (_understandRisks != value)
                {
                    _understandRisks = value;
                    OnPropertyChanged(nameof(UnderstandRisks));
                    CanGoToNextPage = _understandRisks;
                }
            }
        }
        
        public Visibility IsRiskCheckBoxVisible
        {
            get
            {
                if (Bootstrapper.IncomingLaunchAction == LaunchAction.Uninstall)
                    return Visibility.Collapsed;
                
                return Visibility.Visible;
            }
        }

        private static readonly Version versionByGoogle = new Version("1.2.12");

        public WelcomePageViewModel(WizardViewModel wizardViewModel) : base(wizardViewModel)
        {
            CanCancel = true;
            CanGoToPreviousPage = false;
            CanGoToNextPage = false;

            // Install is the default until the next button sets the action from
            // IncomingLaunchAction.
            wizardViewModel.LaunchAction = LaunchAction.Install;

            var version = this.Bootstrapper.Engine.FormatString("[WixBundleVersion]");


            var displayVersion = this.Bootstrapper.Engine.StringVariables["DisplayVersion"];

            this.Bootstrapper.Engine.Log(LogLevel.Standard, string.Format("DisplayVersion: {0}", displayVersion));

            // A non-empty DisplayVersion variable takes precedence over the bundle's own version.
            if (!string.IsNullOrEmpty(displayVersion))
                version = displayVersion;

            var versionParts = version.Split('.');
            Array.Resize(ref versionParts, 3);
            // Missing parts count as 0, e.g. "5.0" shows as "5.0.0".
            InstallerVersion = string.Join(".", versionParts.Select(part => part ?? "0"));
            Bootstrapper.InstallerVersion = this.InstallerVersion;

            this.Bootstrapper.Engine.Log(LogLevel.Standard, string.Format("InstallerVersion: {0}", InstallerVersion));

            if (Bootstrapper.IncomingLaunchAction == LaunchAction.Uninstall)
            {
                // Uninstall needs no risk confirmation and the checkbox is collapsed, so next is
                // enabled at once.
                CanGoToNextPage = true;
                Title = Localization.Welcome_Uninstall_Title;
            }
            else
            {
                Title = string.Format(Localization.Welcome_WelcomeTitle, BundleName);
            }

            NextPageCommand = new SimpleCommand(
                _ =>
                {
                    if (wizardViewModel.Bootstrapper.IncomingLaunchAction == LaunchAction.Uninstall)
                    {
                        wizardViewModel.LaunchAction = LaunchAction.Uninstall;
                      
                        BeginNextPhase();
                    }
                    else
                    {
                        wizardViewModel.LaunchAction = LaunchAction.Install;
                        BeginNextPhase();
                    }
                },
                _ => true);

            // Must come last: the comparison inside reads the InstallerVersion set above.
            initPreviouslyInstalledData();
        }

        public Visibility PreviouslyInstalledDownloadVisibility
        {
            get
            {
                // The link shows only when uninstalling and initPreviouslyInstalledData produced a
                // URL.
                if (Bootstrapper.IncomingLaunchAction == LaunchAction.Uninstall &&
                    !string.IsNullOrEmpty(_previouslyInstalledDownloadUrl))
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }

        public string PreviouslyInstalledText
        {
            get
            {
                // Versions up to and including 1.2.12, and no recorded version, get the "by Google"
                // wording. Others show only the major number, e.g. 4.1.0 shows "4".
                var version = _previouslyInstalledVersion == null || _previouslyInstalledVersion <= versionByGoogle
                    ? "by Google"
                    : _previouslyInstalledVersion.Major.ToString();

                return string.Format(Localization.Previously_Installed_Text, version);
            }
        }

        public ICommand DownloadPreviouslyInstalledCommand
        {
            get
            {
                return new SimpleCommand(DownloadPreviouslyInstalled, _ => true);
            }
        }

        private void DownloadPreviouslyInstalled(object e)
        {
            try
            {
                // Opening the link can fail; the error is logged together with the URL instead of
                // propagating.
                System.Diagnostics.Process.Start(_previouslyInstalledDownloadUrl);
            }
            catch (Exception ex)
            {
                WizardViewModel.Log(LogLevel.Error,
                    $"Unable to open link '{_previouslyInstalledDownloadUrl}'. Error: {ex}");
            }
        }

        private string _previouslyInstalledDownloadUrl;
        private Version _previouslyInstalledVersion;

        private void initPreviouslyInstalledData()
        {
            var previouslyInstalledVersion = Bootstrapper.registryUtils.NikPreviouslyInstalledVersionValue;
            // No recorded version leaves both fields null, which hides the link and selects the
            // fixed wording in PreviouslyInstalledText.
            if (string.IsNullOrEmpty(previouslyInstalledVersion))
                return;

            // The version is stored before the major check, so the text still reflects it even
            // when no link is built.
            _previouslyInstalledVersion = new Version(previouslyInstalledVersion);

            // A major number equal to this installer's means no separate download is offered; e.g.
            // 5.2.0 against installer 5.0.0 returns here.
            if (_previouslyInstalledVersion.Major == Version.Parse(InstallerVersion).Major)
                return;

            // Major 1 splits at the 1.2.12 boundary into two fixed links, so 1.2.10 takes the
            // first and 1.3.0 the second; other majors get a link built from the major number,
            // e.g. 4.1.0 yields one containing 4.
            if (_previouslyInstalledVersion.Major == 1)
            {
                _previouslyInstalledDownloadUrl = _previouslyInstalledVersion <= versionByGoogle
                    ? "https://downloads.example/download/suite-2012-win"
                    : "https://downloads.example/download/suite-2018-win";
            }
            else
            {
                _previouslyInstalledDownloadUrl =
                    $"https://downloads.example/download/suite-{_previouslyInstalledVersion.Major}-win";
            }
        }
    }
}
