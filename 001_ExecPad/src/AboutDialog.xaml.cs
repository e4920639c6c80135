using Evlavik.Utilities;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace ExecPad
{
  /// <summary>
  /// Interaction logic for AboutDialog.xaml
  /// </summary>
  public partial class AboutDialog : UserControl
  {
    /// <summary>
    /// Returns the assembly version number of the running application.
    /// </summary>
    public string AssemblyVersion
    {
      get
      {
        var fvi = FileVersionInfo.GetVersionInfo(AppHelpers.GetExePath());
        return $"{fvi.FileMajorPart}.{fvi.FileMinorPart:00}.{fvi.FileBuildPart:0000}.{fvi.FilePrivatePart}";
      }
    }

    public string AssemblyCopyright
    {
      get
      {
        var atts = System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
        if (atts.Length == 0)
        {
          return "";
        }
        return ((AssemblyCopyrightAttribute)atts[0]).Copyright;
      }
    }

    public AboutDialog()
    {
      InitializeComponent();
      AppName.Text = Properties.Resources.AppNameBasic;
      VersionText.Text = string.Format(Properties.Resources.VersionFormat, AssemblyVersion);
      CopyrightText.Text = AssemblyCopyright;
    }
  }
}
