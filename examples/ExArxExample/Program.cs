/*
 * A console example that calls each ExArx function once and prints the status it returns. It reads
 * back the symbol it set and also tries an unknown name.
 */
using System;
using System.Runtime.InteropServices;
using NorteZo.Cad.CAD;

namespace ExArxExample
{
    /// <summary>
    /// Calls each public ExArx function on the accore.dll stand-in and prints what came back.
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            // This unmanaged UTF-16 copy is passed to several calls and freed only after the last
            // of them.
            var value = Marshal.StringToHGlobalUni("NorteZo");
            Console.WriteLine("acedPutSym(\"NZ_NAME\") = " + ExArx.acedPutSym("NZ_NAME", value));
            IntPtr got;
            var status = ExArx.acedGetSym("NZ_NAME", out got);
            // got is read as UTF-16, the form in which the value was stored.
            Console.WriteLine("acedGetSym(\"NZ_NAME\") = " + status + ", value \"" + Marshal.PtrToStringUni(got) + "\"");
            Console.WriteLine("acedGetSym(\"NZ_UNKNOWN\") = " + ExArx.acedGetSym("NZ_UNKNOWN", out got));
            Console.WriteLine("acedCmd = " + ExArx.acedCmd(value));
            IntPtr result;
            status = ExArx.acedInvoke(value, out result);
            Console.WriteLine("acedInvoke = " + status + ", result \"" + Marshal.PtrToStringUni(result) + "\"");
            Console.WriteLine("acedPostCommand(\"_LINE \") = " + ExArx.acedPostCommand("_LINE "));
            // The returned handle is printed in hexadecimal.
            Console.WriteLine("acedGetAcadDockCmdLine = 0x" + ExArx.acedGetAcadDockCmdLine().ToString("x"));
            Marshal.FreeHGlobal(value);
        }
    }
}
