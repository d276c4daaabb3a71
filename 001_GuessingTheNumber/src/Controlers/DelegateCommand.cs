/*
 * Adapts a pair of delegates to ICommand so view-model methods can be bound as commands. Execute
 * passes the parameter to the action, and CanExecute asks the predicate or returns true when none
 * was given.
 */
using System;
using System.Windows.Input;

namespace GuessingTheNumber.Controlers
{
    public class DelegateCommand : ICommand
    {
        private readonly Predicate<object> _canExecute;
        private readonly Action<object> _method;

        public DelegateCommand(Action<object> method) : this(method, null)
        { }

        public DelegateCommand(Action<object> method, Predicate<object> canExecute)
        {
            _method = method;
            _canExecute = canExecute;
        }        

        #region ICommand Members        

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            if (_canExecute == null)
            {
                return true;
            }
            return _canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            _method(parameter);
        }

        protected virtual void OnCanExecuteChanged(EventArgs e)
        {
            // CanExecuteChanged fires only when RaiseCanExecuteChanged is called. This class never
            // calls it itself, so callers decide when bound controls check again.
            if (CanExecuteChanged != null)
                CanExecuteChanged(this, e);
        }

        public void RaiseCanExecuteChanged()
        {
            OnCanExecuteChanged(EventArgs.Empty);
        }

        #endregion
    }
}
