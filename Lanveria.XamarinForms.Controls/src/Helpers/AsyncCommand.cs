/*
 * An ICommand that runs an async delegate and refuses to start again while a run is under way.
 * CanExecuteChanged fires when a run starts and when it ends, so bound controls can re-check
 * CanExecute.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Lanveria.XamarinForms.Controls.Helpers
{
    public class AsyncCommand : ICommand
    {
        private readonly Func<object, Task> _execute;
        private bool _isExecuting;

        public AsyncCommand(Func<object, Task> execute)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return !_isExecuting;
        }

        public async void Execute(object parameter)
        {
            if (_isExecuting)
            {
                return;
            }

            _isExecuting = true;
            RaiseCanExecuteChanged();
            try
            {
                await _execute(parameter);
            }
            finally
            {
                // Runs in finally, so a failing delegate still clears the flag before its
                // exception leaves Execute.
                _isExecuting = false;
                RaiseCanExecuteChanged();
            }
        }

        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
