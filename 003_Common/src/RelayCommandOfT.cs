using System;
using System.Windows.Input;

namespace Common
{
    /// <summary>
    /// Command that runs a delegate with the command parameter cast to T; a null parameter is
    /// passed as default(T).
    /// </summary>
    public class RelayCommand<T> : ICommand
    {
        private readonly Action<T> _execute;
        private readonly Func<T, bool> _canExecute;

        public RelayCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute(ToParameter(parameter));
        }

        public void Execute(object parameter)
        {
            _execute(ToParameter(parameter));
        }

        private static T ToParameter(object parameter)
        {
            return parameter == null ? default(T) : (T)parameter;
        }
    }
}
