/*
 * Declares a Win32 POINT with sequential layout, X then Y as ints, so it can be marshalled to
 * native calls.
 */
using System.Runtime.InteropServices;

namespace NorteZo.Mxs.Common
{
    public static class Win32
    {
        [StructLayout(LayoutKind.Sequential)]
        public struct POINT
        {
            public int X;
            public int Y;

            public POINT(int x, int y)
            {
                X = x;
                Y = y;
            }
        }
    }
}
