/*
 * Adapts two delegates to WPF's ICommand, and Execute and CanExecute pass their parameter straight
 * to them. Handlers added to CanExecuteChanged are attached to CommandManager.RequerySuggested, so
 * WPF asks CanExecute again whenever it requeries. RaiseCanExecuteChanged forces such a requery,
 * which covers every command hooked this way, not just this one.
 */
using System;
using System.Windows.Input;

namespace Windows11DriveSectorSize.ViewModel
{
    public class RelayCommand : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Func<object, bool> _canExecute;

        public event EventHandler CanExecuteChanged
        {
            add
            {
                CommandManager.RequerySuggested += value;
            }
            remove
            {
                CommandManager.RequerySuggested -= value;
            }
        }

        public RelayCommand(Action<object> execute, Func<object, bool> canExecute)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public bool CanExecute(object parameter)
        {
            // canExecute is a required argument, because it is called here without a null check.
            return _canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }

        public void RaiseCanExecuteChanged()
        {
            CommandManager.InvalidateRequerySuggested();
        }
    }
}
