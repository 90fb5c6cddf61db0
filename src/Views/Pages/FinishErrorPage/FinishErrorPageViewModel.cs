/*
 * Final page shown when the wizard ends in failure: it turns the wizard's status into an error
 * heading and offers only an exit button, which quits the engine with that same status.
 */
using System.Windows.Input;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace InstallerUI.Views.Pages.FinishErrorPage
{
    public class FinishErrorPageViewModel : PageViewModel
    {
        public FinishErrorPageViewModel(WizardViewModel wizardViewModel) : base(wizardViewModel)
        {
            NextButtonText = Localization.FinishPage_ExitButtonText;

            NextPageCommand = new SimpleCommand(
                _ => { Bootstrapper.Engine.Quit(wizardViewModel.Status); },
                _ => true);

            CanCancel = false;
            CanGoToPreviousPage = false;
            CanGoToNextPage = true;
        }

        public string ErrorTitle
        {
            get
            {
                // The status is cast to uint so the hex code constants compare directly; three
                // codes get their own messages and any other value is formatted into the
                // unknown-error text.
                switch ((uint)WizardViewModel.Status)
                {
                    case 0x80070642:
                        return Localization.FinishErrorPage_FinishErrorCanceled;
                    case 0x80070002:
                        return Localization.FinishErrorPage_FinishErrorCouldntRetrieveInstallPackages;
                    case 0x80072EE7:
                        return Localization.FinishErrorPage_FinishErrorConnectionError;
                    default:
                        return string.Format(Localization.FinishErrorPage_FinishErrorUnknown, WizardViewModel.Status);
                }
            }
        }

        public override ICommand NextPageCommand { get; }
    }
}
