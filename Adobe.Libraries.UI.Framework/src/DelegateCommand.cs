/*
 * Wraps delegates as ICommand objects: Execute calls the stored action, CanExecute the optional
 * predicate; the generic form casts the command parameter to T for both.
 */
using System;
using System.Windows.Input;

namespace Adobe.Libraries.UI.Framework
{
	public class DelegateCommand : ICommand
	{
		private readonly Action action;

		private readonly Predicate<object> condition;

		public DelegateCommand (Action action, Predicate<object> condition = null)
		{
			this.action = action;

			this.condition = condition;
		}

		public bool CanExecute (object parameter)
		{
			// With no predicate the command can always run.
			return condition == null || condition(parameter);
		}

		public event EventHandler CanExecuteChanged;

		public void Execute (object parameter)
		{
			// The parameter is dropped; only the predicate sees it.
			action();
		}
	}

	/// <summary>
	/// <para>The same as DelegateCommand, but with a type param.</para>
	/// 
	/// <para>Needed for XAML command parameters.</para>
	/// </summary>
	public class DelegateCommand<T> : ICommand
	{
		private readonly Action<T> action;

		private readonly Predicate<T> condition;

		public DelegateCommand (Action<T> action, Predicate<T> condition = null)
		{
			this.action = action;

			this.condition = condition;
		}

		public bool CanExecute (object parameter)
		{
			// Throws if the parameter is not a T, or is null when T is a value type.
			return condition == null || condition((T)parameter);
		}

		public event EventHandler CanExecuteChanged;

		public void Execute (object parameter)
		{
			action((T)parameter);
		}
	}
}
