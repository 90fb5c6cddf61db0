/*
 * Final page for a successful run: the constructor picks uninstall or install wording and uses the
 * wizard's restart flag to decide whether the next button reboots or exits. Both buttons end by
 * quitting the engine with the wizard's status. The back button, labelled exit, is enabled only
 * when a reboot is pending, so the user can leave without restarting.
 */
using System;
using System.Diagnostics;
using System.Windows.Input;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace InstallerUI.Views.Pages.FinishPage
{
    public class FinishPageViewModel : PageViewModel
    {
        /// <summary>
        /// Compile-time switch behind IsPhotoLabBundleOfferVisible; while it is false the offer
        /// stays hidden.
        /// </summary>
        private const bool DisplayPhotoLabBundleOffer = false;

        public string Title { get; set; }
        public string LineOne { get; set; }

        public bool IsPhotoLabBundleOfferVisible
        {
            get
            {
                return DisplayPhotoLabBundleOffer;
            }
        }

        public string BundleName
        {
            get { return Bootstrapper.BundleName; }
        }

        public ICommand DownloadPhotoLabCommand
        {
            get
            {
                // A new command is built on each read, and it can always execute.
                return new SimpleCommand(DownloadPhotoLab, _ => true);
            }
        }

        private void DownloadPhotoLab(object e)
        {
            try
            {
                // Opening the link can throw, so failures are logged through the wizard rather
                // than ending the installer.
                Process.Start(Localization.Finish_PhotoLab_DownloadLink);
            }
            catch (Exception ex)
            {
                this.WizardViewModel.Log(LogLevel.Error,
                    $"Unable to open link '{Localization.Finish_PhotoLab_DownloadLink}'. Error: {ex}");
            }
        }

        public FinishPageViewModel(WizardViewModel wizardViewModel) : base(wizardViewModel)
        {
            if (Bootstrapper.IncomingLaunchAction == LaunchAction.Uninstall)
            {
                Title = Localization.Finish_Title1_Uninstall;
                LineOne = Localization.Finish_First_Line_Uninstall;
            }
            else
            {
                Title = Localization.Finish_Title;
                LineOne = string.Format(Localization.Finish_First_Line, BundleName);
            }

            // Read once here; the commands below capture this value, so a later change to
            // RestartRequired does not alter the buttons.
            var needsReboot = wizardViewModel.RestartRequired;

            BackButtonText = Localization.FinishPage_ExitButtonText;
            NextButtonText = needsReboot
                ? Localization.FinishPage_RebootButtonText
                : Localization.FinishPage_ExitButtonText;

            NextPageCommand = new SimpleCommand(
                _ =>
                {
                    if (needsReboot)
                    {
                        // Set before Quit so the confirmation is already recorded when the engine
                        // shuts down.
                        wizardViewModel.RestartConfirmed = true;
                        wizardViewModel.Bootstrapper.Engine.Quit(wizardViewModel.Status);
                    }
                    else
                    {
                        Bootstrapper.Engine.Quit(wizardViewModel.Status);
                    }
                },
                _ => true);

            PreviousPageCommand = new SimpleCommand(
                _ =>
                {
                    Bootstrapper.Engine.Quit(wizardViewModel.Status);
                },
                _ => needsReboot);


            CanCancel = false;
            CanGoToPreviousPage = needsReboot;
            CanGoToNextPage = true;
        }

        public override ICommand NextPageCommand { get; }
        public override ICommand PreviousPageCommand { get; }
    }
}
