/*
 * An ICommand that runs whatever CommandAction holds. It reports itself executable when
 * CanExecuteFunc is unset or returns true. CanExecuteChanged is forwarded to
 * CommandManager.RequerySuggested, so WPF re-queries CanExecute on its own schedule.
 */
using System;
using System.Windows.Input;

namespace QuadaNia.Instant.Privilege.Access.TrayClient
{
    public class DelegateCommand : ICommand
    {
        public Action? CommandAction { get; set; }
        public Func<bool>? CanExecuteFunc { get; set; }

        public void Execute(object parameter)
        {
            CommandAction.Invoke();
        }

        public bool CanExecute(object parameter)
        {
            return CanExecuteFunc == null || CanExecuteFunc();
        }

        public event EventHandler? CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }
    }
}
