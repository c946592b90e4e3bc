using System;

// Stand-in for 3ds Max's ManagedServices.dll, the host that this machine lacks: not 3ds Max.
// It holds only the members that NorteZo.Mxs's ScriptHelper calls, each returning its type's
// default. NorteZo.Mxs references it without copying it: inside 3ds Max the real one is loaded.
namespace ManagedServices
{
    public static class MaxscriptSDK
    {
        public static bool ExecuteMaxscriptCommand(string command)
        {
            return false;
        }

        public static bool ExecuteBooleanMaxscriptQuery(string command)
        {
            return false;
        }

        public static int ExecuteIntMaxscriptQuery(string command)
        {
            return 0;
        }

        public static string ExecuteStringMaxscriptQuery(string command)
        {
            return null;
        }
    }

    public static class AppSDK
    {
        public static IntPtr GetMaxHWND()
        {
            return IntPtr.Zero;
        }

        public static void DisableAccelerators()
        {
        }
    }
}
