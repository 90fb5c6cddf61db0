/*
 * Moves the wizard between its pages and the engine's phases. The constructor restores saved
 * install variables, fills Hosts and hooks engine events. DetectComplete opens the welcome page, a
 * successful plan starts Apply with WindowHandle, and ApplyComplete records the status and the
 * restart need, saves install variables after an install and opens a finish page. Next and Back
 * walk a fixed page list chosen by LaunchAction. Reaching ProgressPage first checks for blocking
 * programs and then plans. Every page change is announced through CurrentPageType.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using InstallerUI.Common;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace InstallerUI.Views
{
    /// <summary>
    /// The wizard's shared state: the current page, the launch action and the result of the last
    /// engine phase. It moves between pages and answers the engine's events.
    /// </summary>
    public class WizardViewModel : BootstrapperAwareViewModel
    {
        /// <summary>
        /// Variables that are saved after a successful install and restored into the engine when
        /// the wizard is next built.
        /// </summary>
        private static readonly string[] InstallInfoVariables = { "CudaRequired" };

        /// <summary>
        /// The order for Next and Back. The finish pages are not listed because only engine events
        /// lead to them.
        /// </summary>
        private static readonly PageType[] InstallPages =
            { PageType.WelcomePage, PageType.ConfigurationPage, PageType.AdvancedConfigurationPage, PageType.ProgressPage };

        private static readonly PageType[] UninstallPages = { PageType.WelcomePage, PageType.ProgressPage };

        public WizardViewModel(WixBootstrapper bootstrapper) : base(bootstrapper)
        {
            HostApplicationUtils.RestoreInstallInfo(InstallInfoVariables, bootstrapper);
            HostApplicationUtils.detectHosts(Hosts, bootstrapper);

            bootstrapper.DetectRelatedBundle += (sender, e) =>
            {
                // The older release is remembered so that a later uninstall can offer it again.
                if (e.Operation == RelatedOperation.MajorUpgrade)
                {
                    bootstrapper.registryUtils.NikPreviouslyInstalledVersionValue = e.Version.ToString();
                }
            };
            bootstrapper.DetectComplete += (sender, e) => GoToPage(PageType.WelcomePage);
            bootstrapper.PlanComplete += (sender, e) =>
            {
                Status = e.Status;
                // A negative status is a failed HRESULT. Zero or more starts Apply, whose end
                // comes back through ApplyComplete.
                if (e.Status >= 0)
                {
                    bootstrapper.Engine.Apply(WindowHandle);
                }
                else
                {
                    GoToPage(PageType.FinishErrorPage);
                }
            };
            bootstrapper.ApplyComplete += (sender, e) =>
            {
                // Run later quits the engine with this value, so it becomes the bundle's exit
                // code.
                Status = e.Status;
                RestartRequired = e.Restart == ApplyRestart.RestartRequired;
                if (e.Status >= 0)
                {
                    if (LaunchAction == LaunchAction.Install)
                    {
                        HostApplicationUtils.SaveInstallInfo(InstallInfoVariables, bootstrapper);
                    }
                    GoToPage(PageType.FinishPage);
                }
                else
                {
                    GoToPage(PageType.FinishErrorPage);
                }
            };
            bootstrapper.Shutdown += (sender, e) =>
            {
                // Without a confirmed restart, the shutdown result is left at its default.
                if (RestartConfirmed)
                {
                    e.Result = Result.Restart;
                }
            };
        }

        public int Status { get; set; }

        public bool RestartRequired { get; set; }

        public bool RestartConfirmed { get; set; }

        public LaunchAction LaunchAction { get; set; }

        /// <summary>
        /// The wizard window's handle, handed to the engine's Apply; zero without a window.
        /// </summary>
        public IntPtr WindowHandle { get; set; }

        public ObservableCollection<HostApplicationInfo> Hosts { get; } = new ObservableCollection<HostApplicationInfo>();

        /// <summary>
        /// The running programs that stopped the wizard before the Progress page.
        /// </summary>
        public IList<string> BlockingPrograms { get; private set; } = new List<string>();

        public PageType CurrentPageType { get; private set; } = PageType.None;

        /// <summary>
        /// The notification is raised even when the page is unchanged, so the window rebuilds the
        /// page view every time.
        /// </summary>
        public void GoToPage(PageType pageType)
        {
            CurrentPageType = pageType;
            OnPropertyChanged(nameof(CurrentPageType));
        }

        /// <summary>
        /// Uninstall uses the short list. Every other action, Repair included, uses the install
        /// list.
        /// </summary>
        private PageType[] Pages
        {
            get { return LaunchAction == LaunchAction.Uninstall ? UninstallPages : InstallPages; }
        }

        public void BeginNextPhase()
        {
            // On uninstall, Next from WelcomePage (index 0) gives ProgressPage, so BeginProgress
            // runs instead of a plain page change; on install it gives ConfigurationPage. A page
            // not in the list gives index -1, so Next lands on WelcomePage.
            var nextPage = Pages[Array.IndexOf(Pages, CurrentPageType) + 1];
            if (nextPage == PageType.ProgressPage)
            {
                BeginProgress();
            }
            else
            {
                GoToPage(nextPage);
            }
        }

        public void GoToPreviousPage()
        {
            GoToPage(Pages[Array.IndexOf(Pages, CurrentPageType) - 1]);
        }

        public void Log(LogLevel level, string message)
        {
            Bootstrapper.Engine.Log(level, message);
        }

        private void BeginProgress()
        {
            Action<string> log = message => Log(LogLevel.Standard, message);

            // While any program is still running, the wizard stays on its page and only the
            // refreshed list is announced.
            BlockingPrograms = BackgroundProcessMonitor.checkForBlockingProcess(log);
            OnPropertyChanged(nameof(BlockingPrograms));
            if (BlockingPrograms.Count > 0)
            {
                return;
            }

            if (LaunchAction == LaunchAction.Install)
            {
                // Only for installs: non-parallel legacy versions are removed first, and
                // CudaRequired is set to 1 or 0 from GPU detection so that ApplyComplete can save
                // it.
                NikUninstaller.uninstallNonParallelNik(log);
                SetBootstrapperStringVariable("CudaRequired", GpuDetectionHelper.IsCudaCapable(Bootstrapper) ? "1" : "0");
            }

            // The page is shown before Plan because the window builds it synchronously. Its view
            // model is therefore subscribed before plan completion starts Apply and raises
            // progress events.
            GoToPage(PageType.ProgressPage);
            Bootstrapper.Engine.Plan(LaunchAction);
        }
    }
}
