/*
 * Wraps a WixBootstrapper so view models can read and write the engine's named string variables
 * and raise property-change notifications for data binding. Subclasses call OnPropertyChanged from
 * their own setters.
 */
using System.ComponentModel;

namespace InstallerUI.Views
{
    public class BootstrapperAwareViewModel : INotifyPropertyChanged
    {
        public BootstrapperAwareViewModel(WixBootstrapper bootstrapper)
        {
            Bootstrapper = bootstrapper;
        }

        public WixBootstrapper Bootstrapper { get; }

        public event PropertyChangedEventHandler PropertyChanged;

        public string GetBootstrapperStringVariable(string variableName)
        {
            // Reads straight through to the engine's variable table on each call, so a value set
            // elsewhere is seen at once.
            return Bootstrapper.Engine.StringVariables[variableName];
        }

        public void SetBootstrapperStringVariable(string variableName, string variableValue)
        {
            Bootstrapper.Engine.StringVariables[variableName] = variableValue;
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
