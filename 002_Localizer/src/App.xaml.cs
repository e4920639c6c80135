using System;
using System.Windows;

using Evlavik.Utilities;

namespace Localizer {
	public partial class App : Application {
		protected override void OnStartup (StartupEventArgs e)
		{
			AppExcept except = new AppExcept ("Localizer.log");
			DispatcherUnhandledException += except.OnDispatcherUnhandledException;
			AppDomain.CurrentDomain.UnhandledException += except.OnUnhandledException;
			base.OnStartup (e);
		}
	}
}
