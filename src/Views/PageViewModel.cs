/*
 * Holds the state every wizard page binds its buttons to: the Next and Back texts, taken from the
 * current localized resources, three enabled flags and two navigation commands. The commands pass
 * navigation on to the shared WizardViewModel. Each flag setter raises PropertyChanged so bound
 * buttons update, and subclasses set the flags in their constructors. Next goes through
 * BeginNextPhase, so the wizard decides whether to move one page on or to start the engine's work.
 */
using System.Windows.Input;

namespace InstallerUI.Views
{
    /// <summary>
    /// Base of the wizard's pages: the buttons' texts, commands and enabled states.
    /// </summary>
    public class PageViewModel : BootstrapperAwareViewModel
    {
        private bool _canCancel;
        private bool _canGoToPreviousPage;
        private bool _canGoToNextPage;

        public PageViewModel(WizardViewModel wizardViewModel) : base(wizardViewModel.Bootstrapper)
        {
            WizardViewModel = wizardViewModel;
            NextButtonText = Localization.Wizard_NextButtonText;
            BackButtonText = Localization.Wizard_BackButtonText;
        }

        public WizardViewModel WizardViewModel { get; }

        /// <summary>
        /// A new command is made on each read and its can-execute is always true, so whether the
        /// button is enabled rests only on CanGoToNextPage.
        /// </summary>
        public virtual ICommand NextPageCommand
        {
            get { return new SimpleCommand(_ => BeginNextPhase(), _ => true); }
        }

        public virtual ICommand PreviousPageCommand
        {
            get { return new SimpleCommand(_ => WizardViewModel.GoToPreviousPage(), _ => true); }
        }

        public string NextButtonText { get; set; }

        public string BackButtonText { get; set; }

        public bool CanCancel
        {
            get { return _canCancel; }
            set
            {
                _canCancel = value;
                OnPropertyChanged(nameof(CanCancel));
            }
        }

        public bool CanGoToPreviousPage
        {
            get { return _canGoToPreviousPage; }
            set
            {
                _canGoToPreviousPage = value;
                OnPropertyChanged(nameof(CanGoToPreviousPage));
            }
        }

        public bool CanGoToNextPage
        {
            get { return _canGoToNextPage; }
            set
            {
                _canGoToNextPage = value;
                OnPropertyChanged(nameof(CanGoToNextPage));
            }
        }

        protected void BeginNextPhase()
        {
            WizardViewModel.BeginNextPhase();
        }
    }
}
