/*
 * Runs the whole wizard over a stub Burn engine. A page-change handler builds each page's view
 * model, and the tests press Next or Back on whatever page is current. The recorded page order,
 * progress text, planned action, engine variables and registry writes then show each flow: install
 * through every page, an uninstall that skips configuration, a failed or restarting apply, and a
 * blocked install. The last two tests cover what Detect records about related bundles and hosts.
 */
using System;
using System.Collections.Generic;
using InstallerUI.Views;
using InstallerUI.Views.Pages.AdvancedConfigurationPage;
using InstallerUI.Views.Pages.ConfigurationPage;
using InstallerUI.Views.Pages.FinishErrorPage;
using InstallerUI.Views.Pages.FinishPage;
using InstallerUI.Views.Pages.ProgressPage;
using InstallerUI.Views.Pages.WelcomePage;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Microsoft.Win32;
using Xunit;

namespace InstallerUI.Tests
{
    /// <summary>
    /// Drives the wizard as its window does: each page change makes that page's view model.
    /// </summary>
    public class WizardTests : BootstrapperTest
    {
        /// <summary>
        /// Page types in the order the wizard switched to them, one entry per CurrentPageType
        /// change.
        /// </summary>
        private readonly List<PageType> _pages = new List<PageType>();
        /// <summary>
        /// One "action package progress" line per property change on the progress page, so the same
        /// text can appear more than once.
        /// </summary>
        private readonly List<string> _progress = new List<string>();
        private Stubs.BurnEngine _engine;
        private WizardViewModel _wizard;
        /// <summary>
        /// The page most recently built by ShowPage; Next and Back act on it.
        /// </summary>
        private PageViewModel _page;

        private void Start(LaunchAction action)
        {
            // Each Start makes a new engine with one package, CoreMsi, whose progress text the
            // install test reads.
            _engine = NewEngine(action);
            _engine.Packages.Add("CoreMsi");
            _wizard = new WizardViewModel((WixBootstrapper)_engine.Application);
            // The handler is attached before Detect because Detect moves the wizard to its first
            // page. If it were attached later, the welcome page would not be recorded and _page
            // would stay null.
            _wizard.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(WizardViewModel.CurrentPageType))
                {
                    _pages.Add(_wizard.CurrentPageType);
                    _page = ShowPage(_wizard.CurrentPageType);
                }
            };
            _wizard.Bootstrapper.Engine.Detect();
        }

        private PageViewModel ShowPage(PageType pageType)
        {
            switch (pageType)
            {
                case PageType.WelcomePage:
                    // Setting UnderstandRisks here lets Next leave the welcome page, as ticking
                    // the box would for a user.
                    return new WelcomePageViewModel(_wizard) { UnderstandRisks = true };
                case PageType.ConfigurationPage:
                    return new ConfigurationPageViewModel(_wizard);
                case PageType.AdvancedConfigurationPage:
                    return new AdvancedConfigurationViewModel(_wizard);
                case PageType.ProgressPage:
                    var progress = new ProgressPageViewModel(_wizard);
                    // Every property change records all three values together, giving strings such
                    // as Execute Core plug-ins 100.
                    progress.PropertyChanged += (sender, e) =>
                        _progress.Add(progress.CurrentAction + " " + progress.CurrentPackage + " " + progress.Progress);
                    return progress;
                case PageType.FinishPage:
                    return new FinishPageViewModel(_wizard);
                case PageType.FinishErrorPage:
                    return new FinishErrorPageViewModel(_wizard);
                default:
                    // A page type with no case here fails the test instead of leaving _page unset.
                    throw new ArgumentOutOfRangeException(nameof(pageType));
            }
        }

        /// <summary>
        /// Each press acts on the current _page, which the handler has already replaced after the
        /// previous press changed the page.
        /// </summary>
        private void Next(int times)
        {
            for (int i = 0; i < times; i++)
            {
                _page.NextPageCommand.Execute(null);
            }
        }

        [Fact]
        public void InstallGoesFromDetectThroughEveryPageToFinish()
        {
            Start(LaunchAction.Install);
            // Three presses go from welcome through configuration and advanced to progress. The
            // apply then finishes on its own, and the finish page follows without a fourth press.
            Next(3);

            Assert.Equal(new List<PageType> { PageType.WelcomePage, PageType.ConfigurationPage, PageType.AdvancedConfigurationPage, PageType.ProgressPage, PageType.FinishPage }, _pages);
            Assert.Equal(LaunchAction.Install, _engine.PlannedAction);
            Assert.Contains("Download Core plug-ins 50", _progress);
            Assert.Equal("Execute Core plug-ins 100", _progress[_progress.Count - 1]);
            // After the install, CudaRequired is 0 both as an engine variable and in the current
            // user's InstallInfo key.
            Assert.Equal("0", _engine.Variables["CudaRequired"]);
            Assert.Equal("0", Registry.CurrentUser.OpenSubKey(@"SOFTWARE\LandeZa\Nik Collection\InstallInfo").GetValue("CudaRequired"));
        }

        [Fact]
        public void BackReturnsToThePreviousPage()
        {
            Start(LaunchAction.Install);
            // Two presses reach the advanced page, and Back then returns one step.
            Next(2);
            _page.PreviousPageCommand.Execute(null);

            Assert.Equal(PageType.ConfigurationPage, _wizard.CurrentPageType);
        }

        [Fact]
        public void UninstallGoesFromWelcomeToProgressAndFinish()
        {
            Start(LaunchAction.Uninstall);
            // On uninstall, one press on the welcome page goes straight to progress, skipping both
            // configuration pages, and CudaRequired is never set.
            Next(1);

            Assert.Equal(new List<PageType> { PageType.WelcomePage, PageType.ProgressPage, PageType.FinishPage }, _pages);
            Assert.Equal(LaunchAction.Uninstall, _engine.PlannedAction);
            Assert.False(_engine.Variables.ContainsKey("CudaRequired"));
        }

        [Fact]
        public void FailedApplyEndsOnTheFinishErrorPageWithItsStatus()
        {
            Start(LaunchAction.Install);
            // The failing status is set after Detect but before the presses, so only the apply
            // result changes, and the InstallInfo key is never written.
            _engine.ApplyStatus = unchecked((int)0x80070642);
            Next(3);

            Assert.Equal(PageType.FinishErrorPage, _wizard.CurrentPageType);
            Assert.Equal("Installation Canceled", ((FinishErrorPageViewModel)_page).ErrorTitle);
            Assert.Null(Registry.CurrentUser.OpenSubKey(@"SOFTWARE\LandeZa\Nik Collection\InstallInfo"));
        }

        [Fact]
        public void RebootAfterARequiredRestartMakesShutdownRestart()
        {
            Start(LaunchAction.Install);
            _engine.ApplyRestart = ApplyRestart.RestartRequired;
            // The fourth press lands on the finish page, whose Next is the Reboot button when a
            // restart is required.
            Next(4);

            Assert.True(_wizard.RestartConfirmed);
            Assert.Equal(Result.Restart, _engine.ShutdownResult);
        }

        [Fact]
        public void RunningBlockingProgramKeepsTheWizardAndNamesIt()
        {
            // A running process with this name blocks the install. The wizard stays on the
            // advanced page, lists the name and plans nothing.
            StartProcessNamed("Photoshop");
            Start(LaunchAction.Install);
            Next(3);

            Assert.Equal(PageType.AdvancedConfigurationPage, _wizard.CurrentPageType);
            Assert.Equal(new[] { "Photoshop" }, _wizard.BlockingPrograms);
            Assert.Null(_engine.PlannedAction);
        }

        [Fact]
        public void OlderMajorBundleIsRecordedForTheUninstallOffer()
        {
            // Start is not used here, because only Detect's handling of related bundles is
            // checked, not page changes.
            _engine = NewEngine(LaunchAction.Install);
            _engine.RelatedBundles.Add(Tuple.Create(new Version(3, 2, 0, 0), RelatedOperation.MajorUpgrade));
            // Of the two related bundles, only the major upgrade's version is kept as the previous
            // version, in four-part form as 3.2.0.0. The downgrade entry does not replace it.
            _engine.RelatedBundles.Add(Tuple.Create(new Version(5, 0, 0, 0), RelatedOperation.Downgrade));
            var wizard = new WizardViewModel((WixBootstrapper)_engine.Application);

            wizard.Bootstrapper.Engine.Detect();

            Assert.Equal("3.2.0.0", wizard.Bootstrapper.registryUtils.NikPreviouslyInstalledVersionValue);
        }

        [Fact]
        public void HostsDetectedWithTheWizardAreListedByTheAdvancedPage()
        {
            // A key with an InstallPath is enough for Start's Detect to add one host.
            LocalMachine.CreateSubKey(@"SOFTWARE\LandeZa\PhotoLab 8").SetValue("InstallPath", @"C:\PhotoLab\");
            Start(LaunchAction.Install);

            var host = Assert.Single(_wizard.Hosts);
            Assert.Equal(@"C:\PhotoLab\", host.pluginPath);
            // The advanced page uses the wizard's own Hosts collection instance rather than a
            // copy, so hosts found during Detect appear there.
            Assert.Same(_wizard.Hosts, new AdvancedConfigurationViewModel(_wizard).Hosts);
        }
    }
}
