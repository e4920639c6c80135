using System.Runtime.InteropServices;

namespace Localizer {
	static class NativeMethods {
		[DllImport ("user32.dll")]
		public static extern short GetKeyState (int nVirtKey);
	}
}
