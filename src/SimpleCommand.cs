/*
 * Wraps two delegates as a WPF ICommand: Execute and CanExecute pass the parameter to them
 * unchanged, and CanExecuteChanged hooks CommandManager.RequerySuggested so WPF re-checks
 * CanExecute whenever it suggests a requery.
 */
using System;
using System.Windows.Input;

namespace InstallerUI
{
	public class SimpleCommand : ICommand
	{
		private readonly Func<object, bool> _canExecuteAction;
		private readonly Action<object> _executeAction;

		#region Constructors

		public SimpleCommand(Action<object> executeAction, Func<object, bool> canExecuteAction)
		{
			_executeAction = executeAction;
			_canExecuteAction = canExecuteAction;
		}

		#endregion

		#region ICommand

		public void Execute(object parameter)
		{
			_executeAction(parameter);
		}

		public bool CanExecute(object parameter)
		{
			return _canExecuteAction(parameter);
		}

		public event EventHandler CanExecuteChanged
		{
			add { CommandManager.RequerySuggested += value; }
			remove { CommandManager.RequerySuggested -= value; }
		}

		#endregion
	}
}
