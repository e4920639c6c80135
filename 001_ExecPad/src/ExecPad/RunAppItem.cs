/*
 * An app item whose execution ignores its command and opens the shell's Run dialog through the
 * Shell.Application COM object; any failure is shown in a message box.
 */
using System;
using System.Windows;

namespace ExecPad
{
    class RunAppItem : AppItem
    {
        protected override void ExecuteApp(AppItem item)
        {
            try
            {
                dynamic shellApp = Activator.CreateInstance(Type.GetTypeFromProgID("Shell.Application"));
                shellApp.FileRun();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, Properties.Resources.AppName, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }
    }
}
