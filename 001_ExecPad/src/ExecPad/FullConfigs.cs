/*
 * Holds the application's full settings, sets their defaults in the constructor, and reads and
 * writes them through the config reader and writer as named groups of values plus a list of app
 * groups. Load reads the file's version first and reads only the sections that version contains,
 * so settings missing from older files keep the constructor defaults. Save rewrites every section
 * and does nothing unless LoadSuccess has been set, so a file that failed to load is never
 * replaced with defaults. Each loaded app item loads its icon at the current icon size.
 */
using System;
using System.Windows;
using System.Collections.ObjectModel;
using System.Xml;
using System.Xml.Linq;
using Evlavik.Utilities;
using System.Windows.Media;
using System.Globalization;
using System.Windows.Controls;
using System.Collections.Generic;

namespace ExecPad
{
    class FullConfigs : Configs
    {
        /// <summary>
        /// These defaults serve a first run and fill in any section an older file lacks; the three
        /// non-local clocks find their time zones by ID.
        /// </summary>
        public FullConfigs()
        {
            HotkeyCode = "F2";
            HotkeyModifier = (int)Native.MOD.WIN;
            Transparency = 1;
            CentreWin = false;
            StartHidden = false;
            HideAfterRun = false;
            IconSize = 1;
            UseMiddleButton = false;
            Left = 100;
            Top = 100;
            SysActionPos = Dock.Right;
            SysActionBackground = Colors.White;
            WinWidth = 600;
            ExplorerLocation = ExplorerFolders.GetFolder("Documents");
            TitleDisplay = 0;
            ClocksPos = Dock.Bottom;
            Clock1 = new WorldClock() { ShowClock = true, Name = Properties.Resources.Local, Timezone = TimeZoneInfo.Local };
            Clock2 = new WorldClock() { ShowClock = true, Name = Properties.Resources.London, Timezone = TimeZones.FindByID("GMT Standard Time") };
            Clock3 = new WorldClock() { ShowClock = true, Name = Properties.Resources.HongKong, Timezone = TimeZones.FindByID("China Standard Time") };
            Clock4 = new WorldClock() { ShowClock = true, Name = Properties.Resources.NewYork, Timezone = TimeZones.FindByID("Eastern Standard Time") };
            CalculateIconSize();
            ShowSysAction = true;
            ShowClocks = false;

            // Holds one option per system action, all on by default. Load writes into these
            // entries by index, so the list must already hold MaxSysActions items before Load
            // runs.
            SysActionOptions = new ObservableCollection<BoolOption>();
            for (int i = 0; i < MaxSysActions; i++)
            {
                SysActionOptions.Add(new BoolOption(true));
            }
        }

        public override void Load()
        {
            try
            {
                AppGroup group;
                AppItem item;
                EnsureAppDataDirectoryExists();

                ConfigReader reader = new ConfigReader();
                reader.Load(GetFilename());

                // The version gates below work like this: a version 12 file supplies the explorer
                // location (>10), the system action position and background (>8), and the window
                // X, Y and width (>7, >9). It does not supply the clock settings (>12) or the Show
                // flags and options (>14), which keep their defaults.
                var Version = reader.GetVersion();
                //read in the application settings
                if (Version < 5)
                {
                    //Do backward compatibility for versions below 5
                    Transparency = reader.GetInt32("Application", "Transparency", 0) / 100.0;
                }
                else
                {
                    // From version 5 on, the file stores opacity directly as a double. Older files
                    // stored a whole percentage, which the branch above divides by 100, so 80
                    // becomes 0.8.
                    Transparency = reader.GetDouble("Application", "Transparency", 0);
                }
                CentreWin = reader.GetBoolean("Application", "CentreWin", false);
                StartHidden = reader.GetBoolean("Application", "StartHidden", false);
                HideAfterRun = reader.GetBoolean("Application", "HideAfterRun", false);
                IconSize = reader.GetInt32("Application", "IconSize", 0);
                UseMiddleButton = reader.GetBoolean("Application", "UseMiddleButton", false);

                HotkeyModifier = reader.GetInt32("Application", "HotKeyModifier", 0);
                HotkeyCode = reader.GetString("Application", "HotKeyCode");

                if(Version > 10)
                {
                    // The stored key goes through GetFolder, so an unknown key falls back to
                    // Documents.
                    ExplorerLocation = ExplorerFolders.GetFolder(reader.GetString("Application", "ExplorerLocation"));
                }
                // Passes the current value as the fallback, so the constructor's 0 stays when the
                // entry is absent.
                TitleDisplay = reader.GetInt32("Application", "TitleDisplay", TitleDisplay);

                if (Version > 8)
                {
                    // Position text that is absent or cannot be parsed falls back to Right, the
                    // same as the constructor default.
                    if (!Enum.TryParse(reader.GetString("SysAction", "Position"), out Dock sys))
                    {
                        sys = Dock.Right;
                    }
                    SysActionPos = sys;
                    SysActionBackground = reader.GetColour("SysAction", "Background", SysActionBackground);
                    if (Version > 14)
                    {
                        ShowSysAction = reader.GetBoolean("SysAction", "Show", false);
                        for (int i = 0; i < MaxSysActions; i++)
                        {
                            // Keys run Option0, Option1 and so on, written with invariant digits
                            // so they match the keys Save writes.
                            SysActionOptions[i].Option = reader.GetBoolean("SysAction", "Option" + i.ToString(NumberFormatInfo.InvariantInfo), true);
                        }
                    }
                }
                if (Version > 12)
                {
                    // Uses the same fallback as the system action position, with Bottom as the
                    // default.
                    if (!Enum.TryParse(reader.GetString("Clocks", "Position"), out Dock clocks))
                    {
                        clocks = Dock.Bottom;
                    }
                    ClocksPos = clocks;
                    if (Version > 14)
                    {
                        ShowClocks = reader.GetBoolean("Clocks", "Show", false);
                    }
                    // A clock is replaced only when its group exists; otherwise the constructor's
                    // default clock stays.
                    if (reader.IsGroupExists("Clock1"))
                    {
                        Clock1 = new WorldClock(reader, "Clock1");
                    }
                    if (reader.IsGroupExists("Clock2"))
                    {
                        Clock2 = new WorldClock(reader, "Clock2");
                    }
                    if (reader.IsGroupExists("Clock3"))
                    {
                        Clock3 = new WorldClock(reader, "Clock3");
                    }
                    if (reader.IsGroupExists("Clock4"))
                    {
                        Clock4 = new WorldClock(reader, "Clock4");
                    }
                }

                if (Version > 7)
                {
                    Left = reader.GetDouble("Window", "X", 0);
                    Top = reader.GetDouble("Window", "Y", 0);
                    if (Version > 9)
                    {
                        WinWidth = reader.GetDouble("Window", "Width", 0);
                    }
                }

                //read in the groups
                Groups = new ObservableCollection<AppGroup>(reader.GetGroupList<AppGroup>("Group", delegate (List<AppGroup> list, XElement groupNode)
                {
                    // Runs once for each Group element. A group or item that lacks a required
                    // attribute throws at .Value; the exception escapes Load, and LoadSuccess
                    // stays unset.
                    group = new AppGroup()
                    {
                        Name = groupNode.Attribute("Name").Value,
                    };

                    if (Version > 5 && groupNode.Attribute("Background") != null)
                    {
                        Color colour = (Color)ColorConverter.ConvertFromString(groupNode.Attribute("Background").Value);
                        // The default flag compares the saved colour with the new group's own
                        // colour before replacing it, so a saved colour equal to the default keeps
                        // the group marked as default.
                        group.IsDefaultBackground = Color.AreClose(colour, group.Background);
                        group.Background = colour;
                    }

                    if (Version > 6 && groupNode.Attribute("Foreground") != null)
                    {
                        Color colour = (Color)ColorConverter.ConvertFromString(groupNode.Attribute("Foreground").Value);
                        group.IsDefaultForeground = Color.AreClose(colour, group.Foreground);
                        group.Foreground = colour;
                    }

                    foreach (XElement appNode in groupNode.Elements("Item"))
                    {
                        item = new AppItem();
                        item.Parent = group;
                        item.Name = appNode.Attribute("Name").Value;
                        // IconPath and Parameters pass through GetXmlString, while Name and
                        // Command are used as read.
                        item.IconPath = GetXmlString(appNode.Attribute("IconPath").Value);
                        if (Version > 13)
                        {
                            // Files at version 13 or older have no IconIndex attribute, so the
                            // item keeps its initial index.
                            item.IconIndex = Convert.ToInt32(appNode.Attribute("IconIndex").Value);
                        }
                        item.Command = appNode.Attribute("Command").Value;
                        item.Parameters = GetXmlString(appNode.Attribute("Parameters").Value);
                        // Only the exact text Y turns run-as-admin on; anything else, including N,
                        // leaves it off.
                        item.RunAsAdmin = appNode.Attribute("RunAsAdmin").Value == "Y" ? true : false;
                        // The icon size is taken for each item here, after IconSize has already
                        // been read from the Application group above.
                        item.LoadIcon(GetIconSize());
                        group.Apps.Add(item);
                    }
                    list.Add(group);
                }));
                LoadSuccess = true;
            }
            catch (System.IO.FileNotFoundException)
            {
                // A missing file counts as a first run: the constructor defaults stay, and Save is
                // still allowed to write.
                LoadSuccess = true;
            }
        }

        public override void Save()
        {
            if (!LoadSuccess)
            {
                return;
            }

            //save them
            ConfigWriter writer = null;
            try
            {
                // Every section is written on each save, at CurrentVersion, so a file loaded from
                // an older version is saved in the current layout.
                writer = new ConfigWriter(GetFilename(), CurrentVersion);
                writer.BeginGroup("Application");
                writer.SetValue("Transparency", Transparency);
                writer.SetValue("CentreWin", CentreWin);
                writer.SetValue("StartHidden", StartHidden);
                writer.SetValue("HideAfterRun", HideAfterRun);
                writer.SetValue("IconSize", IconSize);
                writer.SetValue("UseMiddleButton", UseMiddleButton);
                writer.SetValue("HotKeyModifier", HotkeyModifier);
                writer.SetValue("HotKeyCode", HotkeyCode);
                // Only the key is stored, so the file does not depend on the display language.
                writer.SetValue("ExplorerLocation", ExplorerLocation.Key);
                writer.SetValue("TitleDisplay", TitleDisplay);
                writer.EndGroup();
                writer.BeginGroup("SysAction");
                writer.SetValue("Position", SysActionPos.ToString());
                writer.SetValue("Show", ShowSysAction);
                writer.SetValue("Background", SysActionBackground);
                for (int i = 0; i < MaxSysActions; i++)
                {
                    writer.SetValue("Option" + i.ToString(NumberFormatInfo.InvariantInfo), SysActionOptions[i].Option);
                }
                writer.EndGroup();
                writer.BeginGroup("Clocks");
                writer.SetValue("Position", ClocksPos.ToString());
                writer.SetValue("Show", ShowClocks);
                writer.EndGroup();
                // Each clock writes its values inside its own named group, and Load reads them
                // back through the WorldClock constructor.
                writer.BeginGroup("Clock1");
                Clock1.SaveConfigs(writer);
                writer.EndGroup();
                writer.BeginGroup("Clock2");
                Clock2.SaveConfigs(writer);
                writer.EndGroup();
                writer.BeginGroup("Clock3");
                Clock3.SaveConfigs(writer);
                writer.EndGroup();
                writer.BeginGroup("Clock4");
                Clock4.SaveConfigs(writer);
                writer.EndGroup();
                writer.BeginGroup("Window");
                writer.SetValue("X", left);
                writer.SetValue("Y", Top);
                writer.SetValue("Width", WinWidth);
                writer.EndGroup();

                // Colours are written with the invariant culture so that ColorConverter can parse
                // them back in any user locale.
                writer.SetGroupList<AppGroup>("Group", Groups, delegate (XmlWriter xmlWriter, AppGroup group)
                {
                    xmlWriter.WriteAttributeString("Name", group.Name);
                    xmlWriter.WriteAttributeString("Background", group.Background.ToString(CultureInfo.InvariantCulture));
                    xmlWriter.WriteAttributeString("Foreground", group.Foreground.ToString(CultureInfo.InvariantCulture));

                    foreach (AppItem app in group.Apps)
                    {
                        xmlWriter.WriteStartElement("Item");
                        xmlWriter.WriteAttributeString("Name", app.Name);
                        xmlWriter.WriteAttributeString("Command", app.Command);
                        xmlWriter.WriteAttributeString("Parameters", app.Parameters);
                        xmlWriter.WriteAttributeString("IconPath", app.IconPath);
                        xmlWriter.WriteAttributeString("IconIndex", app.IconIndex.ToString(CultureInfo.InvariantCulture));
                        // Written as Y or N to match the exact Y check in Load.
                        xmlWriter.WriteAttributeString("RunAsAdmin", app.RunAsAdmin ? "Y" : "N");
                        xmlWriter.WriteEndElement();
                    }
                });
            }
            catch(System.Xml.XmlException e)
            {
                // XML errors are shown to the user instead of propagating, and the finally block
                // closes the writer whether or not writing succeeded.
                MessageBox.Show(e.Message, Properties.Resources.AppName, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            finally
            {
                if (writer != null)
                {
                    writer.Close();
                }
            }
        }
    }
}
