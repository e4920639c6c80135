using System;
using System.Drawing;
using ExecPad;

namespace IconUtilties
{
    /// <summary>
    /// Loads the icons (RT_ICON resources) of executable files and libraries.
    /// </summary>
    internal static class DllIcon
    {
        private const int IconVersion = 0x00030000;

        public static Icon LoadResIcon(string file, int resId, int cx, int cy)
        {
            IntPtr module = NativeMethods.LoadLibraryEx(file, IntPtr.Zero,
                NativeMethods.LoadLibraryFlags.LOAD_LIBRARY_AS_DATAFILE | NativeMethods.LoadLibraryFlags.LOAD_LIBRARY_AS_IMAGE_RESOURCE);
            if (module == IntPtr.Zero)
            {
                return null;
            }
            try
            {
                return LoadResIcon(module, resId, cx, cy);
            }
            finally
            {
                NativeMethods.FreeLibrary(module);
            }
        }

        /// <summary>
        /// Returns the icon of the RT_ICON resource resId of a loaded module, or null.
        /// </summary>
        public static Icon LoadResIcon(IntPtr module, int resId, int cx, int cy)
        {
            IntPtr info = NativeMethods.FindResource(module, (IntPtr)resId, NativeMethods.RT_ICON);
            if (info == IntPtr.Zero)
            {
                return null;
            }
            IntPtr bits = NativeMethods.LockResource(NativeMethods.LoadResource(module, info));
            IntPtr handle = NativeMethods.CreateIconFromResourceEx(bits, NativeMethods.SizeofResource(module, info), true, IconVersion, cx, cy, 0);
            if (handle == IntPtr.Zero)
            {
                return null;
            }
            var icon = (Icon)Icon.FromHandle(handle).Clone();
            NativeMethods.DestroyIcon(handle);
            return icon;
        }
    }
}
