/*
 * Feeds the progress page from the engine's apply callbacks. The cache-acquire and execute-package
 * begin events set the current action and the package's display name. The two progress events
 * store overall percentages, and Progress averages them. Display names come from bundle data read
 * once per view model. All navigation buttons stay off, so the page remains until WizardViewModel
 * moves on when apply completes.
 */
using System.Linq;
using InstallerUI.Common;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace InstallerUI.Views.Pages.ProgressPage
{
    /// <summary>
    /// Shows what the engine is doing while it caches and executes the packages.
    /// </summary>
    public class ProgressPageViewModel : PageViewModel
    {
        /// <summary>
        /// Read when the view model is made. The tests show that Load throws FileNotFoundException
        /// without the data file, so constructing this page then throws.
        /// </summary>
        private readonly BundleInfo _bundleInfo = BundleInfoLoader.Load();
        private ActionType _currentAction;
        private string _currentPackage;
        private int _cacheProgress;
        private int _executeProgress;

        public ProgressPageViewModel(WizardViewModel wizardViewModel) : base(wizardViewModel)
        {
            if (wizardViewModel.LaunchAction == LaunchAction.Uninstall)
            {
                Title = Localization.Progress_Title_Uninstalling;
                LineOne = Localization.Progress_First_Line_UnInstalling;
            }
            else
            {
                Title = Localization.Progress_Title_Installing;
                LineOne = Localization.Progress_First_Line_Installing;
            }

            CanCancel = false;
            CanGoToPreviousPage = false;
            CanGoToNextPage = false;

            Bootstrapper.CacheAcquireBegin += (sender, e) =>
            {
                // ToActionType maps Copy, Download and Extract and throws for any other operation,
                // as the tests show.
                CurrentAction = ActionTypeUtils.ToActionType(e.Operation);
                CurrentPackage = GetDisplayName(e.PackageOrContainerId);
            };
            Bootstrapper.CacheAcquireProgress += (sender, e) =>
            {
                // The field has no property of its own, so only Progress is announced.
                _cacheProgress = e.OverallPercentage;
                OnPropertyChanged(nameof(Progress));
            };
            Bootstrapper.ExecutePackageBegin += (sender, e) =>
            {
                CurrentAction = ActionType.Execute;
                CurrentPackage = GetDisplayName(e.PackageId);
            };
            Bootstrapper.ExecuteProgress += (sender, e) =>
            {
                _executeProgress = e.OverallPercentage;
                OnPropertyChanged(nameof(Progress));
            };
        }

        public string Title { get; }

        public string LineOne { get; }

        public ActionType CurrentAction
        {
            get { return _currentAction; }
            private set
            {
                _currentAction = value;
                OnPropertyChanged(nameof(CurrentAction));
            }
        }

        public string CurrentPackage
        {
            get { return _currentPackage; }
            private set
            {
                _currentPackage = value;
                OnPropertyChanged(nameof(CurrentPackage));
            }
        }

        /// <summary>
        /// The mean of the cache and execute overall percentages.
        /// </summary>
        public int Progress
        {
            // Integer mean: cache at 100 and execute at 50 gives 75, while 100 and 1 gives 101 / 2
            // = 50 after truncation.
            get { return (_cacheProgress + _executeProgress) / 2; }
        }

        private string GetDisplayName(string packageId)
        {
            // An id that is not in the bundle data gives null rather than throwing, and
            // CurrentPackage is then null.
            return _bundleInfo.Packages.FirstOrDefault(package => package.Id == packageId)?.DisplayName;
        }
    }
}
