using System;
using ManagedServices;

namespace NorteZo.Mxs.Common
{
    /// <summary>
    /// MAXScript 执行方式
    /// </summary>
    public enum MaxsCommandType
    {
        ExecuteMaxscriptCommand,
        ExecuteBooleanMaxscriptQuery,
        ExecuteIntMaxscriptQuery,
        ExecuteStringMaxscriptQuery
    }

    /// <summary>
    /// Hands MAXScript and window calls on to 3ds Max's ManagedServices.
    /// </summary>
    public class ScriptHelper
    {
        /// <summary>
        /// Runs the script the way the type names and returns the result boxed: bool, int or
        /// string.
        /// </summary>
        public object ExecuteMaxscriptCommand(String command, MaxsCommandType type)
        {
            switch (type)
            {
                case MaxsCommandType.ExecuteBooleanMaxscriptQuery:
                    return MaxscriptSDK.ExecuteBooleanMaxscriptQuery(command);
                case MaxsCommandType.ExecuteIntMaxscriptQuery:
                    return MaxscriptSDK.ExecuteIntMaxscriptQuery(command);
                case MaxsCommandType.ExecuteStringMaxscriptQuery:
                    return MaxscriptSDK.ExecuteStringMaxscriptQuery(command);
                default:
                    return MaxscriptSDK.ExecuteMaxscriptCommand(command);
            }
        }

        public IntPtr GetMaxHWND()
        {
            return AppSDK.GetMaxHWND();
        }

        public static void DisableAccelerators()
        {
            AppSDK.DisableAccelerators();
        }
    }
}
