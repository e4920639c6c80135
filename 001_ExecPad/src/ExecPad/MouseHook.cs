using System;
using System.Windows.Input;

namespace ExecPad
{
    /// <summary>
    /// Low-level mouse hook that reports the mouse buttons released anywhere on the desktop.
    /// </summary>
    internal static class MouseHook
    {
        private const int WH_MOUSE_LL = 14;
        private const int WM_LBUTTONUP = 0x0202;
        private const int WM_RBUTTONUP = 0x0205;
        private const int WM_MBUTTONUP = 0x0208;

        // Kept in a field so that the delegate handed to Windows is not collected.
        private static readonly NativeMethods.LowLevelMouseProc HookProc = OnHook;
        private static IntPtr HookHandle = IntPtr.Zero;

        public class MouseHookEventArgs : EventArgs
        {
            public MouseButton Button { get; set; }

            /// <summary>
            /// Set to true to swallow the click.
            /// </summary>
            public bool Handled { get; set; }
        }

        public static event EventHandler<MouseHookEventArgs> MouseUp;

        public static void Subscribe()
        {
            if (HookHandle == IntPtr.Zero)
            {
                HookHandle = NativeMethods.SetWindowsHookEx(WH_MOUSE_LL, HookProc, NativeMethods.GetModuleHandle(null), 0);
            }
        }

        public static void Unsubscribe()
        {
            if (HookHandle != IntPtr.Zero)
            {
                NativeMethods.UnhookWindowsHookEx(HookHandle);
                HookHandle = IntPtr.Zero;
            }
        }

        private static IntPtr OnHook(int nCode, IntPtr wParam, IntPtr lParam)
        {
            if (nCode >= 0)
            {
                MouseButton? button = null;
                switch ((int)wParam)
                {
                    case WM_LBUTTONUP:
                        button = MouseButton.Left;
                        break;
                    case WM_RBUTTONUP:
                        button = MouseButton.Right;
                        break;
                    case WM_MBUTTONUP:
                        button = MouseButton.Middle;
                        break;
                }

                if (button != null)
                {
                    var args = new MouseHookEventArgs { Button = button.Value };
                    MouseUp?.Invoke(null, args);
                    if (args.Handled)
                    {
                        return (IntPtr)1;
                    }
                }
            }
            return NativeMethods.CallNextHookEx(HookHandle, nCode, wParam, lParam);
        }
    }
}
