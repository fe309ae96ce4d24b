/*
 * Wraps an asynchronous delegate as a WPF command that cannot be started again while a previous
 * run is still pending. Its availability is recomputed through CommandManager's requery mechanism.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace EvlaZo.ViewModel
{
    public class AsyncRelayCommand : ICommand
    {
        private readonly Func<Task> _execute;
        private readonly Func<bool> _canExecute;
        private bool _isExecuting;

        public AsyncRelayCommand(Func<Task> execute, Func<bool> canExecute = null)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public bool CanExecute(object parameter)
        {
            // Returns false while a run is in progress, whatever the optional predicate would say.
            return !_isExecuting && (_canExecute == null || _canExecute());
        }

        /// <summary>
        /// Because this is async void, an exception from the delegate is not returned to the
        /// caller. The finally block still resets the busy flag and asks CommandManager to requery,
        /// so bound controls become enabled again.
        /// </summary>
        public async void Execute(object parameter)
        {
            if (CanExecute(parameter))
            {
                _isExecuting = true;
                try
                {
                    await _execute();
                }
                finally
                {
                    _isExecuting = false;
                    OnCanExecuteChanged();
                }
            }
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        protected virtual void OnCanExecuteChanged() => CommandManager.InvalidateRequerySuggested();
    }
}
