/*
 * Adapts delegates to WPF ICommand: execution calls the stored action with the command parameter,
 * and availability calls the optional predicate. Change notification is delegated to
 * CommandManager.RequerySuggested. The generic subclass casts the parameter to T before calling
 * its typed delegates.
 */
using System;
using System.Windows.Input;

namespace EvlaZo.ViewModel
{
    public class RelayCommand : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Predicate<object> _canExecute;

        public RelayCommand(Action<object> execute) : this(execute, null)
        {
        }

        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
        {
            if (execute == null) throw new ArgumentNullException("execute");

            _execute = execute;
            _canExecute = canExecute;
        }

        public bool CanExecute(object parameter)
        {
            // With no predicate the command is always executable.
            return _canExecute == null || _canExecute(parameter);
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }
    }

    public class RelayCommand<T> : RelayCommand
    {
        /// <summary>
        /// The cast to T happens on each call. A parameter of another type throws
        /// InvalidCastException, and null throws NullReferenceException when T is a non-nullable
        /// value type.
        /// </summary>
        public RelayCommand(Action<T> execute) : base(obj => execute((T)obj), null)
        {
        }

        public RelayCommand(Action<T> execute, Predicate<T> canExecute) : base(obj => execute((T)obj), canExecute == null ? (Predicate<object>)null : obj => canExecute((T)obj))
        {
        }
    }
}
