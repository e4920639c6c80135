/*
 * Finds the running program's file path by taking the first loaded assembly that has an entry
 * point and a type named after it plus ".App" that derives from the WPF Application class.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace Evlavik.Utilities {
	public static class AppHelpers {
		public static string GetExePath ()
		{
			var CurAsm = AppDomain.CurrentDomain.GetAssemblies ()
			  .Where (item => item.EntryPoint != null)
			  .Select (item => new { item = item, applicationType = item.GetType (item.GetName ().Name + ".App", false) })
			  .Where (a => a.applicationType != null && typeof (Application).IsAssignableFrom (a.applicationType))
			  .Select (a => a.item)
			  .FirstOrDefault ();
			// When no assembly matches, FirstOrDefault yields null and this line throws
			// NullReferenceException.
			return CurAsm.Location;
		}
	}
}
