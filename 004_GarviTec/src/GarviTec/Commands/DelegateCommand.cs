using System;
using System.Windows.Input;
using Xamarin.Forms.Internals;
using System.Threading.Tasks;

namespace GarviTec.Commands
{
    /// <summary>
    /// Delegate command.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class DelegateCommand : ICommand
    {
        private readonly Action<object> _execute;

        /// <summary>
        /// Occurs when can execute changed.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Starting at true keeps the command enabled before its first run.
        /// </summary>
        private bool _canExecute = true;

        /// <summary>
        /// The delay to hold spinning indicator
        /// </summary>
        public int Delay { get; set; } = 100;

        /// <summary>
        /// Initializes a new instance of the <see cref="DelegateCommand"/> class.
        /// </summary>
        /// <param name="execute">Execute action.</param>
        public DelegateCommand(Action<object> execute)
        {
            if (execute == null)
            {
                throw new ArgumentNullException("execute");
            }

            _execute = execute;
        }

        /// <summary>
        /// Determines if Execute can be called.
        /// </summary>
        /// <returns><c>true</c>, if it can be executed, <c>false</c> otherwise.</returns>
        /// <param name="parameter">Parameter.</param>
        public bool CanExecute(object parameter)
        {
            return this._canExecute;
        }

        /// <summary>
        /// Execute the specified command.
        /// </summary>
        /// <param name="parameter">Parameter.</param>
        public async void Execute(object parameter)
        {
            try
            {
                // The command is disabled before the action runs, so bound controls ignore repeat
                // taps during the action and the delay.
                _canExecute = false;
                RaiseCanExecuteChanged();
                _execute(parameter);
                // The command stays disabled for Delay ms (100 by default) after the action
                // returns.
                await Task.Delay(Delay);
            }
            finally
            {
                // This is in finally so the command is re-enabled even when the action throws; the
                // exception still leaves this async void method.
                _canExecute = true;
                RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Raises the can execute changed event.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            var handler = CanExecuteChanged;
            if (handler != null)
            {
                // Exceptions thrown by handlers are logged and swallowed so they cannot stop the
                // command from being re-enabled.
                try
                {
                    handler(this, EventArgs.Empty);
                }
                catch(Exception e)
                {
                    Console.WriteLine("Exception thrown " + e.ToString());
                }
            }
        }
    }
}
