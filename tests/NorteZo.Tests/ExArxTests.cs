/*
 * xUnit tests that set a symbol and read it back through ExArx. They also post a command and read
 * the last command directly through their own import.
 */
using System;
using System.Runtime.InteropServices;
using NorteZo.Cad.CAD;
using Xunit;

namespace NorteZo.Tests
{
    /// <summary>
    /// ExArx's job, run against the accore.dll stand-in.
    /// </summary>
    public class ExArxTests
    {
        private const int RTNORM = 5100;
        private const int RTERROR = -5001;

        [DllImport("accore.dll")]
        private static extern IntPtr accoreLastCommand();

        [Fact]
        public void SymbolPutIsGotBackAndUnknownNameIsAnError()
        {
            // An arbitrary pointer value; the test checks only that the same value comes back.
            var value = new IntPtr(0x1234);
            Assert.Equal(RTNORM, ExArx.acedPutSym("NZ_TEST", value));

            IntPtr got;
            Assert.Equal(RTNORM, ExArx.acedGetSym("NZ_TEST", out got));
            Assert.Equal(value, got);
            Assert.Equal(RTERROR, ExArx.acedGetSym("NZ_MISSING", out got));
        }

        [Fact]
        public void PostedCommandReachesTheHost()
        {
            Assert.True(ExArx.acedPostCommand("_REGEN "));
            // The host's last command is read back as an ANSI string and must match exactly,
            // trailing space included.
            Assert.Equal("_REGEN ", Marshal.PtrToStringAnsi(accoreLastCommand()));
        }
    }
}
