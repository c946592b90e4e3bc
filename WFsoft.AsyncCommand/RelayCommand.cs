/*
 * These commands always report that they can execute, and pass the parameter to the delegate cast
 * to T. The non-generic form uses object, so any parameter goes through unchanged.
 */
using System;
using System.Windows.Input;

namespace WFsoft.AsyncCommand
{
    /// <summary>
    /// 命令：执行时把参数交给构造时传入的委托，随时可执行。
    /// </summary>
    public class RelayCommand : RelayCommand<object>
    {
        public RelayCommand(Action<object> execute) : base(execute)
        {
        }
    }

    /// <summary>
    /// 带类型参数的命令：参数转换为 T 后交给委托。
    /// </summary>
    public class RelayCommand<T> : ICommand
    {
        private readonly Action<T> execute;

        public RelayCommand(Action<T> execute)
        {
            this.execute = execute;
        }

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            // The cast throws when the parameter is not a T, and null throws for a non-nullable
            // value type.
            execute((T)parameter);
        }
    }
}
