/*
 * Declares static P/Invoke bindings to functions exported from accore.dll, each resolved by the
 * export named in its EntryPoint when first called; the class holds no state and imposes no call
 * order of its own.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace NorteZo.Cad.CAD
{
    public static class ExArx
    {
        /// <summary>
        /// CharSet.Unicode marshals the symbol name as UTF-16, and SuppressUnmanagedCodeSecurity
        /// skips the per-call security stack walk.
        /// </summary>
        [DllImport("accore.dll", EntryPoint = "acedPutSym", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int acedPutSym(string args, IntPtr result);

        /// <summary>
        /// The native side writes a raw pointer through the out parameter, which is handed back
        /// unchanged for the caller to interpret.
        /// </summary>
        [DllImport("accore.dll", EntryPoint = "acedGetSym", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int acedGetSym(string args, out IntPtr result);


        [DllImport("accore.dll", EntryPoint = "acedInvoke", CallingConvention = CallingConvention.Cdecl)]
        public static extern int acedInvoke(IntPtr args, out IntPtr result);

        [DllImport("accore.dll", EntryPoint = "acedCmd", CallingConvention = CallingConvention.Cdecl)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int acedCmd(IntPtr args);

        /// <summary>
        /// With no CallingConvention given, the default Winapi convention applies, unlike the Cdecl
        /// declarations above.
        /// </summary>
        [DllImport("accore.dll", EntryPoint = "acedCommand")]
        private static extern int acedCommand(IntPtr vlist);

        [DllImport("accore.dll", EntryPoint = "acedGetAcadDockCmdLine")]
        public static extern IntPtr acedGetAcadDockCmdLine();

        /// <summary>
        /// A C++ decorated name binds only when the export has exactly that signature; CharSet.Auto
        /// sends UTF-16 on Windows. The export returns a one-byte bool.
        /// </summary>
        [DllImport("accore.dll", EntryPoint = "?acedPostCommand@@YA_NPEB_W@Z",
            CharSet = CharSet.Auto,
            CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool acedPostCommand(string strExpr);
    }
}
