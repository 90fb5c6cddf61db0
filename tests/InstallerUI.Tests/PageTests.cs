/*
 * Checks page view models built on a WizardViewModel over a stub Burn engine. The welcome page is
 * checked for its title, version text, risk gate and previous-release offer. The finish page is
 * checked for its reboot and exit buttons, and the error page for its title for a given status.
 * Each test reads page properties, runs a command, and checks what reached the engine: its log,
 * exit code or shutdown result.
 */
using System.Windows;
using InstallerUI.Views;
using InstallerUI.Views.Pages.FinishErrorPage;
using InstallerUI.Views.Pages.FinishPage;
using InstallerUI.Views.Pages.WelcomePage;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Xunit;

namespace InstallerUI.Tests
{
    public class PageTests : BootstrapperTest
    {
        /// <summary>
        /// Each page takes the wizard, which wraps the engine's WixBootstrapper, so engine settings
        /// made before this call are what the page sees.
        /// </summary>
        private static WizardViewModel NewWizard(Stubs.BurnEngine engine)
        {
            return new WizardViewModel((WixBootstrapper)engine.Application);
        }

        [Fact]
        public void WelcomeOnInstallShowsTheTitleAndThreePartVersionAndWaitsForTheRisks()
        {
            var engine = NewEngine(LaunchAction.Install);
            var page = new WelcomePageViewModel(NewWizard(engine));

            Assert.Equal("Welcome to LandeZa PhotoLab!", page.Title);
            Assert.Equal("4.1.2", page.InstallerVersion);
            Assert.Equal("4.1.2", ((WixBootstrapper)engine.Application).InstallerVersion);
            Assert.Equal(Visibility.Visible, page.IsRiskCheckBoxVisible);
            // Next stays disabled until the risk checkbox is ticked, which flips CanGoToNextPage.
            Assert.False(page.CanGoToNextPage);
            page.UnderstandRisks = true;
            Assert.True(page.CanGoToNextPage);

            Assert.Equal("5.2.7", new WelcomePageViewModel(NewWizard(NewEngine(LaunchAction.Install, "5.2.7.9"))).InstallerVersion);
        }

        [Fact]
        public void WelcomeOnUninstallOffersThePreviousReleaseOfAnotherMajor()
        {
            var engine = NewEngine(LaunchAction.Uninstall);
            var wizard = NewWizard(engine);
            // The previously installed version is set on the wizard before the page is built,
            // because the page reads it when it is constructed.
            wizard.Bootstrapper.registryUtils.NikPreviouslyInstalledVersionValue = "3.2.0";

            var page = new WelcomePageViewModel(wizard);

            Assert.Equal("Goodbye from LandeZa PhotoLab!", page.Title);
            Assert.True(page.CanGoToNextPage);
            // Here 3.2.0 has a different major version than the installer's 4.1.2, so the download
            // offer is shown. Further down, 4.0.1 shares the major version and hides it.
            Assert.Equal(Visibility.Visible, page.PreviouslyInstalledDownloadVisibility);
            // Mono cannot open a link, so the link shows in the logged failure.
            page.DownloadPreviouslyInstalledCommand.Execute(null);
            Assert.Contains(engine.LogMessages, message => message.StartsWith("Unable to open link 'https://downloads.example/download/suite-3-win'"));

            wizard.Bootstrapper.registryUtils.NikPreviouslyInstalledVersionValue = "4.0.1";
            Assert.Equal(Visibility.Collapsed, new WelcomePageViewModel(wizard).PreviouslyInstalledDownloadVisibility);

            // A two-part version is shown with three parts, and still compares with the previous one.
            var twoPart = new WelcomePageViewModel(NewWizard(NewEngine(LaunchAction.Uninstall, "5.0")));
            Assert.Equal("5.0.0", twoPart.InstallerVersion);
            // The version 5.0 is padded to 5.0.0, and its major 5 differs from 4.0.1's major 4, so
            // the offer is shown again.
            Assert.Equal(Visibility.Visible, twoPart.PreviouslyInstalledDownloadVisibility);
        }

        [Fact]
        public void FinishRebootConfirmsTheRestartAndQuitsWithTheStatus()
        {
            var engine = NewEngine(LaunchAction.Install);
            var wizard = NewWizard(engine);
            // Status is handed straight to the engine as the exit code, and RestartRequired turns
            // the next button into Reboot.
            wizard.Status = 3010;
            wizard.RestartRequired = true;
            var page = new FinishPageViewModel(wizard);

            Assert.Equal("Reboot", page.NextButtonText);
            // Reboot confirms the restart, quits with Status and sets the shutdown result to
            // Restart.
            page.NextPageCommand.Execute(null);

            Assert.True(wizard.RestartConfirmed);
            Assert.Equal(3010, engine.ExitCode);
            Assert.Equal(Result.Restart, engine.ShutdownResult);
        }

        [Fact]
        public void FinishExitQuitsWithoutTheRestart()
        {
            var engine = NewEngine(LaunchAction.Install);
            var wizard = NewWizard(engine);
            wizard.RestartRequired = true;
            var page = new FinishPageViewModel(wizard);

            Assert.True(page.CanGoToPreviousPage);
            // The previous button acts as Exit. It quits with the wizard's Status, left at 0 here,
            // and does not confirm the restart even though one is required.
            page.PreviousPageCommand.Execute(null);

            Assert.False(wizard.RestartConfirmed);
            Assert.Equal(0, engine.ExitCode);
            Assert.NotEqual(Result.Restart, engine.ShutdownResult);
        }

        [Theory]
        [InlineData(unchecked((int)0x80070642), "Installation Canceled")]
        [InlineData(unchecked((int)0x80070002), "Please check your internet connectivity and try again later.")]
        [InlineData(unchecked((int)0x80072EE7), "Please check your internet connectivity and try again later.")]
        [InlineData(unchecked((int)0x80004005), "Install error")]
        public void FinishErrorNamesTheStatusAndExitQuitsWithIt(int status, string title)
        {
            var engine = NewEngine(LaunchAction.Install);
            var wizard = NewWizard(engine);
            wizard.Status = status;
            var page = new FinishErrorPageViewModel(wizard);

            Assert.Equal(title, page.ErrorTitle);
            // Next on the error page quits and passes the status unchanged as the exit code.
            page.NextPageCommand.Execute(null);
            Assert.Equal(status, engine.ExitCode);
        }
    }
}
