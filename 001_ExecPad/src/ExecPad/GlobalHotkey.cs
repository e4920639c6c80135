using System;
using System.Windows.Input;
using System.Windows.Interop;

namespace ExecPad
{
    /// <summary>
    /// A system-wide hotkey whose action runs on the UI thread when it is pressed.
    /// </summary>
    internal class GlobalHotkey
    {
        private const int WM_HOTKEY = 0x0312;
        private const int HotkeyId = 1;

        private Action<GlobalHotkey> HotkeyAction;

        public GlobalHotkey()
        {
            ComponentDispatcher.ThreadFilterMessage += OnThreadFilterMessage;
        }

        /// <summary>
        /// Registers the hotkey in place of the previous one; KeyCode is a key name such as "F2", "A", "7" or "Esc".
        /// </summary>
        public bool Register(int Modifier, string KeyCode, Action<GlobalHotkey> action)
        {
            Unregister();
            HotkeyAction = action;
            var key = (Key)new KeyConverter().ConvertFromInvariantString(KeyCode);
            return NativeMethods.RegisterHotKey(IntPtr.Zero, HotkeyId, Modifier, KeyInterop.VirtualKeyFromKey(key));
        }

        public void Unregister()
        {
            NativeMethods.UnregisterHotKey(IntPtr.Zero, HotkeyId);
        }

        private void OnThreadFilterMessage(ref MSG msg, ref bool handled)
        {
            if (msg.message == WM_HOTKEY && (int)msg.wParam == HotkeyId)
            {
                HotkeyAction?.Invoke(this);
                handled = true;
            }
        }
    }
}
