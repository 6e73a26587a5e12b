/*
 * Adapts delegates to the WPF ICommand interface: Execute calls the stored action, and CanExecute
 * returns true when no predicate was given and the predicate's result otherwise. The parameterless
 * overloads wrap their delegates so that they ignore the command parameter.
 */
using System;
using System.Windows.Input;

namespace BelleRo
{
    public class RelayCommand : ICommand
    {
        private Action<object> methodToExecute;
        private Predicate<object> canExecuteEvaluator;

        public RelayCommand(Action<object> execute) : this(execute, null)
        {
        }

        /// <summary>
        /// Action is not convertible to Action&lt;object&gt;, so this chains to the (Action,
        /// Func&lt;bool&gt;) constructor, which wraps the action.
        /// </summary>
        public RelayCommand(Action execute) : this(execute, null)
        {
        }

        public RelayCommand(Action<object> execute, Predicate<object> canexecute)
        {
            this.methodToExecute = execute;
            this.canExecuteEvaluator = canexecute;
        }

        public RelayCommand(Action execute, Func<bool> canexecute)
        {
            this.methodToExecute = (object _) => execute();
            if (canexecute == null)
                this.canExecuteEvaluator = null;
            else
                this.canExecuteEvaluator = (object _) => canexecute();
        }

        public event EventHandler CanExecuteChanged
        {
            // WPF's CommandManager decides when to raise RequerySuggested, so bound controls
            // re-check CanExecute on its schedule; this class never raises the event itself.
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public bool CanExecute(object parameter) => (canExecuteEvaluator == null) || canExecuteEvaluator(parameter);

        public void Execute(object parameter) => methodToExecute(parameter);
    }
}
