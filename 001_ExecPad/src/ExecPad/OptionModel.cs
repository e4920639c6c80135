/*
 * Builds an editable copy of the application settings held in a Configs object and writes it back
 * on request. The constructor reads every setting from Configs, converting stored forms into
 * friendlier ones: the hotkey modifier bitmask becomes four booleans, transparency becomes a
 * percentage, and the clocks are cloned. It also fills the lookup lists the options screen chooses
 * from. Each property setter goes through SetProperty from BaseModel. SaveToConfigs does the
 * reverse conversions and copies every value back, so changes reach Configs only when it is
 * called.
 */
using Evlavik.Utilities;
using System;
using System.Collections.ObjectModel;
using System.Windows.Media;
using System.Windows;
using System.Windows.Controls;

namespace ExecPad
{
  class OptionModel : BaseModel
  {

    string hotkeyCode;
    double transparency;
    bool startHidden , hideAfterRun , centreWin;
    int iconSize;
    bool useMiddleButton;
    bool hotCtrl, hotAlt, hotShift, hotWindows;
    Dock sysActionPos;
    Color sysActionBackground;
    double winWidth;
    ExplorerFolder explorerLocation = null;

    int titleDisplay;

    WorldClock clock2;
    WorldClock clock1;
    WorldClock clock3;
    WorldClock clock4;
    Dock clocksPos;
    bool showSysAction;
    bool showClocks;

    /// <summary>
    /// Filled once by the constructor with 55 entries in a fixed order: 10 digits, 26 letters, F1
    /// to F12, then seven named keys.
    /// </summary>
    public ObservableCollection<string> KeyCodes { get; private set; }

    /// <summary>
    /// Holds the same collection object as ExplorerFolders.Folders, not a copy of it.
    /// </summary>
    public ObservableCollection<ExplorerFolder> SpecialFolders { get; private set; }

    public ReadOnlyCollection<TimeZoneInfo> Timezones { get; private set; }   

    public bool ShowClocks { get { return showClocks; } set { SetProperty(ref showClocks, value, "ShowClocks"); } }
    public bool ShowSysAction { get { return showSysAction; } set { SetProperty(ref showSysAction, value, "ShowSysAction"); } }

    public Dock ClocksPos { get { return clocksPos; } set { SetProperty(ref clocksPos, value, "ClocksPos"); } }
     public WorldClock Clock1 { get { return clock1; } set { SetProperty(ref clock1, value, "Clock1"); } }
     public WorldClock Clock2 { get { return clock2; } set { SetProperty(ref clock2, value, "Clock2"); } }
     public WorldClock Clock3 { get { return clock3; } set { SetProperty(ref clock3, value, "Clock3"); } }
     public WorldClock Clock4 { get { return clock4; } set { SetProperty(ref clock4, value, "Clock4"); } }
    
    public int TitleDisplay { get { return titleDisplay; } set { SetProperty(ref titleDisplay, value, "TitleDisplay"); } }

    public ExplorerFolder ExplorerLocation { get { return explorerLocation; } set { SetProperty(ref explorerLocation, value, "ExplorerLocation"); } }

    public double WinWidth { get { return winWidth; } set { SetProperty(ref winWidth, value, "WinWidth"); } }

    public Color SysActionBackground { get { return sysActionBackground; } set { SetProperty(ref sysActionBackground, value); } }

    public Dock SysActionPos { get { return sysActionPos; } set { SetProperty(ref sysActionPos, value, "SysActionPos"); } }

    public bool HotCtrl { get { return hotCtrl; } set { SetProperty(ref hotCtrl , value); } }
    public bool HotAlt { get { return hotAlt; } set { SetProperty(ref hotAlt, value); } }
    public bool HotShift { get { return hotShift; } set { SetProperty(ref hotShift,value); } }
    public bool HotWindows { get { return hotWindows; } set { SetProperty(ref hotWindows, value); } }


    public string HotkeyCode { get { return hotkeyCode; } set { SetProperty(ref hotkeyCode, value); } }

    /// <summary>
    /// Kept on a 0–100 scale, while Configs stores a fraction; the constructor and SaveToConfigs
    /// convert between the two.
    /// </summary>
    public double Transparency { get { return transparency; } set { SetProperty(ref transparency , value); } }
    public bool StartHidden { get { return startHidden; } set { SetProperty(ref startHidden, value); } }
    public bool HideAfterRun { get { return hideAfterRun; } set { SetProperty(ref hideAfterRun, value); } }
    public bool CentreWin { get { return centreWin; } set { SetProperty(ref centreWin, value); } }
    public int IconSize { get { return iconSize; } set { SetProperty(ref iconSize, value); } }
    public bool UseMiddleButton { get { return useMiddleButton; } set { SetProperty(ref useMiddleButton, value); } }

    /// <summary>
    /// The position of each entry matches the same index in Configs.SysActionOptions, and both the
    /// constructor and SaveToConfigs rely on that.
    /// </summary>
    public ObservableCollection<BoolOption> SysActionOptions { get; set; }

    /// <summary>
    /// Expects configs and its four clocks to be non-null, since Clone is called on each clock, and
    /// expects SysActionOptions to have at least 12 entries, since indices 0 to 11 are read;
    /// otherwise this throws.
    /// </summary>
    public OptionModel(Configs configs)
    {

      SpecialFolders = ExplorerFolders.Folders;
      Timezones = TimeZones.Zones;

      KeyCodes = new ObservableCollection<string>();


      // The loop counts over character codes, so each value converts back to a one-character
      // string, giving "0" through "9".
      for (int a = '0'; a <= '9'; a++)
      {
        KeyCodes.Add(Convert.ToChar(a).ToString());
      }

      for (int a = 'A'; a <= 'Z'; a++)
      {
        KeyCodes.Add(Convert.ToChar(a).ToString());
      }

      for (int a = 1; a <= 12; a++)
      {
        // Formatting with the invariant culture keeps the entries as "F1" through "F12" whatever
        // the current culture is.
        KeyCodes.Add(string.Format("F{0}", a.ToString(System.Globalization.NumberFormatInfo.InvariantInfo)));
      }

      KeyCodes.Add("Space");
      KeyCodes.Add("Return");
      KeyCodes.Add("Insert");
      KeyCodes.Add("Delete");
      KeyCodes.Add("Home");
      KeyCodes.Add("End");
      KeyCodes.Add("Esc");



      // Each flag is true only when all bits of that modifier are set; for example, a stored value
      // holding just the ALT and SHIFT bits gives HotAlt and HotShift true and HotCtrl and
      // HotWindows false.
      HotAlt = (configs.HotkeyModifier & (int)Native.MOD.ALT) == (int)Native.MOD.ALT;
      HotCtrl = (configs.HotkeyModifier & (int)Native.MOD.CONTROL) == (int)Native.MOD.CONTROL;
      HotShift = (configs.HotkeyModifier & (int)Native.MOD.SHIFT) == (int)Native.MOD.SHIFT;
      HotWindows = (configs.HotkeyModifier & (int)Native.MOD.WIN) == (int)Native.MOD.WIN;

      HotkeyCode = configs.HotkeyCode;
      // A stored value of 0.85 shows here as 85.
      Transparency = configs.Transparency * 100d;

      StartHidden = configs.StartHidden;
      HideAfterRun = configs.HideAfterRun;
      CentreWin = configs.CentreWin;
      IconSize = configs.IconSize;

      UseMiddleButton = configs.UseMiddleButton;

      SysActionPos = configs.SysActionPos;

      SysActionBackground = configs.SysActionBackground;

      WinWidth = configs.WinWidth;

      ExplorerLocation = configs.ExplorerLocation;

      TitleDisplay = configs.TitleDisplay;


      // Cloning lets the options screen edit the clocks without touching the Configs instances
      // before SaveToConfigs runs.
      Clock1 = (WorldClock)configs.Clock1.Clone();
      Clock2 = (WorldClock)configs.Clock2.Clone();
      Clock3 = (WorldClock)configs.Clock3.Clone();
      Clock4 = (WorldClock)configs.Clock4.Clone();
      ClocksPos = configs.ClocksPos;

     

      


      SysActionOptions = new ObservableCollection<BoolOption>();
      // Each option copies only the Option flag from Configs by index; the display name comes from
      // resources and the icon from an embedded image or an executable.
      SysActionOptions.Add(new BoolOption() { Name = Properties.Resources.ShowLockComp, Option = configs.SysActionOptions[0].Option, IconImage = ImageUtils.GetResImage("SystemLock.png") });

      SysActionOptions.Add(new BoolOption() { Name = Properties.Resources.ShowSwitchUser, Option = configs.SysActionOptions[1].Option, IconImage = ImageUtils.GetResImage("SwitchUser.png") });
      SysActionOptions.Add(new BoolOption() { Name = Properties.Resources.ShowLogout, Option = configs.SysActionOptions[2].Option, IconImage = ImageUtils.GetResImage("Logout02.png") });
      SysActionOptions.Add(new BoolOption() { Name = Properties.Resources.ShowShutdown, Option = configs.SysActionOptions[3].Option, IconImage = ImageUtils.GetResImage("Shutdown02.png") });
      SysActionOptions.Add(new BoolOption() { Name = Properties.Resources.ShowReboot, Option = configs.SysActionOptions[4].Option, IconImage = ImageUtils.GetResImage("Reboot01.png") });
      SysActionOptions.Add(new BoolOption() { Name = Properties.Resources.ShowSleep, Option = configs.SysActionOptions[5].Option, IconImage = ImageUtils.GetResImage("Suspend.png") });
      SysActionOptions.Add(new BoolOption() { Name = Properties.Resources.ShowHibernate, Option = configs.SysActionOptions[6].Option, IconImage = ImageUtils.GetResImage("Hibernate.png") });

      SysActionOptions.Add(new BoolOption() { Name = Properties.Resources.ShowTaskMan, Option = configs.SysActionOptions[7].Option, IconImage = ImageUtils.GetIcoImageFromExe(@"%windir%\system32\taskmgr.exe", IconUtilties.ShellIcon.IconLarge) });
      SysActionOptions.Add(new BoolOption() { Name = Properties.Resources.ShowRun, Option = configs.SysActionOptions[8].Option, IconImage = ImageUtils.GetResImage("Run.png") });
      SysActionOptions.Add(new BoolOption() { Name = Properties.Resources.ShowControl, Option = configs.SysActionOptions[9].Option, IconImage = ImageUtils.GetIcoImageFromExe(@"%windir%\system32\control.exe", IconUtilties.ShellIcon.IconLarge) });
      // This entry is enabled only on OS version 6.2 or later, but its Option value is still
      // loaded from Configs and saved back either way.
      SysActionOptions.Add(new BoolOption()
      {
        Name = Properties.Resources.ShowPcSettings,
        Option = configs.SysActionOptions[10].Option,
        IconImage = ImageUtils.GetIcoImageFromExe(@"%windir%\ImmersiveControlPanel\SystemSettings.exe", IconUtilties.ShellIcon.IconLarge),
        Enabled = Environment.OSVersion.Version >= new Version(6, 2)
      });

      SysActionOptions.Add(new BoolOption() { Name = Properties.Resources.ShowExplorer, Option = configs.SysActionOptions[11].Option, IconImage = ImageUtils.GetIcoImageFromExe(@"%windir%\explorer.exe", IconUtilties.ShellIcon.IconLarge) });


      ShowSysAction = configs.ShowSysAction;
      ShowClocks = configs.ShowClocks;


    }

    /// <summary>
    /// Reverses the constructor's conversions, overwriting each matching setting in configs with
    /// the current property values.
    /// </summary>
    public void SaveToConfigs(Configs configs)
    {

      // Build and save modifiers
      int modifier = 0;
      // Rebuilds the bitmask from zero with OR; for example, HotAlt and HotCtrl set with the
      // others clear gives ALT | CONTROL.
      if (HotAlt) modifier |= (int)Native.MOD.ALT;
      if (HotCtrl) modifier |= (int)Native.MOD.CONTROL;
      if (HotShift) modifier |= (int)Native.MOD.SHIFT;
      if (HotWindows) modifier |= (int)Native.MOD.WIN;
      configs.HotkeyModifier = modifier;

      configs.HotkeyCode = HotkeyCode;
      configs.UseMiddleButton = UseMiddleButton;
      // 85 becomes 0.85, the inverse of the constructor's scaling.
      configs.Transparency = Transparency / 100d;
      configs.CentreWin = CentreWin;
      configs.StartHidden = StartHidden;
      configs.HideAfterRun = HideAfterRun;
      configs.IconSize = IconSize;

      configs.SysActionPos = SysActionPos;
      configs.SysActionBackground = SysActionBackground;

      configs.WinWidth = WinWidth;

      configs.ExplorerLocation = ExplorerLocation;
      configs.TitleDisplay = TitleDisplay;


      // save the clocks
      configs.Clock1 = Clock1;
      // The model's clock objects are assigned here without cloning, so after saving, configs and
      // this model refer to the same WorldClock instances.
      configs.Clock2 = Clock2;
      configs.Clock3 = Clock3;
      configs.Clock4 = Clock4;
      configs.ClocksPos = ClocksPos;

      // Writes the flags back by position in collection order, so configs.SysActionOptions must
      // have at least as many entries as this collection, or the indexer throws partway through
      // and leaves the earlier flags already written.
      int index = 0;
      foreach (BoolOption item in SysActionOptions) { configs.SysActionOptions[index++].Option = item.Option; }

      configs.ShowClocks = showClocks;
      configs.ShowSysAction = ShowSysAction;
    }
  }
}
