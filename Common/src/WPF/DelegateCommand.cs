using System;
using System.Windows.Input;

namespace Common.WPF
{
	/// <summary>
	/// A command that runs the given action; it can always execute.
	/// </summary>
	public class DelegateCommand : ICommand
	{
		private readonly Action action;

		public DelegateCommand(Action action)
		{
			this.action = action;
		}

		public event EventHandler CanExecuteChanged { add { } remove { } }

		public bool CanExecute(object parameter)
		{
			return true;
		}

		public void Execute(object parameter)
		{
			action();
		}
	}

	/// <summary>
	/// A command that passes its parameter to the given action.
	/// </summary>
	public class DelegateCommand<T> : ICommand
	{
		private readonly Action<T> action;

		public DelegateCommand(Action<T> action)
		{
			this.action = action;
		}

		public event EventHandler CanExecuteChanged { add { } remove { } }

		public bool CanExecute(object parameter)
		{
			return true;
		}

		public void Execute(object parameter)
		{
			action((T)parameter);
		}
	}
}
