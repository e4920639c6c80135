using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using ExecPad;

namespace IconUtilties
{
    /// <summary>
    /// The icons the shell shows for files, from its image lists.
    /// </summary>
    internal static class ShellIcon
    {
        // Image lists of SHGetImageList: 32x32, 48x48 and 256x256.
        public const int IconLarge = 0;
        public const int IconExtraLarge = 2;
        public const int IconJumbo = 4;

        private const uint SHGFI_SYSICONINDEX = 0x4000;
        private const uint SHGFI_USEFILEATTRIBUTES = 0x10;
        private const uint FILE_ATTRIBUTE_NORMAL = 0x80;
        private const int ILD_TRANSPARENT = 0x01;

        /// <summary>
        /// Returns the icon the shell shows for the file; for a path that does not exist, the icon of its file type.
        /// </summary>
        public static Icon GetFileIcon(string path, int size)
        {
            var info = new NativeMethods.SHFILEINFO();
            uint flags = SHGFI_SYSICONINDEX;
            if (!File.Exists(path) && !Directory.Exists(path))
            {
                flags |= SHGFI_USEFILEATTRIBUTES;
            }
            NativeMethods.SHGetFileInfo(path, FILE_ATTRIBUTE_NORMAL, ref info, Marshal.SizeOf(info), flags);

            var iid = typeof(NativeMethods.IImageList).GUID;
            Marshal.ThrowExceptionForHR(NativeMethods.SHGetImageList(size, ref iid, out NativeMethods.IImageList list));
            Marshal.ThrowExceptionForHR(list.GetIcon(info.iIcon, ILD_TRANSPARENT, out IntPtr handle));

            var icon = (Icon)Icon.FromHandle(handle).Clone();
            NativeMethods.DestroyIcon(handle);
            return icon;
        }
    }
}
