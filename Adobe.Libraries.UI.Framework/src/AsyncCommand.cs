/*
 * Runs a typed action on a BackgroundWorker thread behind WPF's ICommand, with at most one run per
 * command at a time. CanExecute reports false while the worker is busy, combined with an optional
 * predicate. The overload taking callbacks reports the outcome and asks WPF to requery commands
 * when a run ends.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
namespace Adobe.Libraries.UI.Framework
{
    public class AsyncCommand<T> : ICommand
    {
        private Func<bool> _canExecute;
        private BackgroundWorker _worker = new BackgroundWorker();
        public AsyncCommand(Action<T> action, Func<bool> canExecute = null)
        {
            // The cast to T happens on the worker thread, so a wrong-typed parameter from the
            // plain Execute fails inside the run.
            _worker.DoWork += (s, e) => action((T)e.Argument);
            _canExecute = canExecute;
        }
        public bool CanExecute(object parameter)
        {
            // The busy check comes first, so the predicate is not called during a run.
            if (_canExecute != null)
                return !_worker.IsBusy && _canExecute();
            return !_worker.IsBusy;
        }
        // Bound controls are asked again whenever WPF requeries commands, as the completion
        // handler below asks it to.
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }
        public void Execute(object parameter)
        {
            _worker.RunWorkerAsync(parameter);
        }
        public void Execute(object parameter, Action<object> completed = null, Action<Exception> error = null)
        {
            RunWorkerCompletedEventHandler handler = null;
            // Unsubscribing on first completion keeps each call's callbacks tied to its own run on
            // the shared worker.
            handler = (s, e) =>
            {
                _worker.RunWorkerCompleted -= handler;
                // On success only completed runs, and on failure only error runs.
                if (completed != null && e.Error == null)
                    completed(e.Result);
                if (error != null && e.Error != null)
                    error(e.Error);
                CommandManager.InvalidateRequerySuggested();
            };
            _worker.RunWorkerCompleted += handler;
            // Starting while busy throws InvalidOperationException; callers should check
            // CanExecute first. This call's handler is then removed before the exception goes on.
            try
            {
                _worker.RunWorkerAsync((T)parameter);
            }
            catch (InvalidOperationException)
            {
                _worker.RunWorkerCompleted -= handler;
                throw;
            }
        }
    }
}
