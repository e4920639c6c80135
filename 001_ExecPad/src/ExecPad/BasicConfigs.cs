/*
 * Holds the basic edition's settings: the constructor sets defaults, Load overwrites them from the
 * versioned XML settings file, and Save writes them back in the current format. Load reads the
 * Application and Window groups, skipping keys that older file versions lack. It then rebuilds
 * Groups from the Group elements and their Item children, loading each item's icon as it goes.
 * Load sets LoadSuccess when the file is read or does not exist yet, and Save writes nothing
 * unless LoadSuccess is set.
 */
using Evlavik.Utilities;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml;
using System.Xml.Linq;

namespace ExecPad
{
    internal class BasicConfigs : Configs
    {

        public BasicConfigs() : base()
        {
            // The default hotkey is Win+F2.
            HotkeyCode = "F2";
            HotkeyModifier = (int)Native.MOD.WIN;

            Transparency = 1;           // Opaque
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

			TitleDisplay = 0;  // Application Name Title option

			ClocksPos = Dock.Bottom;
			// Four preset world clocks; the three remote ones are looked up by Windows time zone
			// ID.
			Clock1 = new WorldClock { ShowClock = true, Name = Properties.Resources.Local, Timezone = TimeZoneInfo.Local };
			Clock2 = new WorldClock { ShowClock = true, Name = Properties.Resources.London, Timezone = TimeZones.FindByID("GMT Standard Time") };
			Clock3 = new WorldClock { ShowClock = true, Name = Properties.Resources.HongKong, Timezone = TimeZones.FindByID("China Standard Time") };
			Clock4 = new WorldClock { ShowClock = true, Name = Properties.Resources.NewYork, Timezone = TimeZones.FindByID("Eastern Standard Time") };

			// Runs after IconSize has been assigned, so it sees the default value 1.
			CalculateIconSize();

			ShowSysAction = false;
			ShowClocks = false;


            SysActionOptions = new ObservableCollection<BoolOption>();
            // Adds one option per system action, MaxSysActions in all; each starts checked and
            // enabled.
            for (int j = 1; j <= MaxSysActions; j++)
            {
                SysActionOptions.Add(new BoolOption(true));
            }

        }


        public override void Load()
        {
            //
            // Setup the Directories
            //
            try
            {

                EnsureAppDataDirectoryExists();

                var reader = new ConfigReader();
                reader.Load(GetFilename());
                // The version decides which keys exist: ExplorerLocation from 11, window X and Y
                // from 8, Width from 10, and item IconIndex from 14. Keys missing from older files
                // keep the constructor defaults.
                int Version = reader.GetVersion();

                //
                // Application
                //
                if (Version < 5)
                {
                    //Version 5 old value was an integer percentage
                    Transparency = reader.GetInt32("Application", "Transparency", 0) / 100d;
                }
                else
                {
                    // Versions 5 and later store a fraction, so a stored 0.8 is used as it is; the
                    // older branch turns a stored percentage of 80 into the same 0.8.
                    Transparency = reader.GetDouble("Application", "Transparency", 0);
                }
                StartHidden = reader.GetBoolean("Application", "StartHidden", false);
                HideAfterRun = reader.GetBoolean("Application", "HideAfterRun", false);
                IconSize = reader.GetInt32("Application", "IconSize", 0);
                UseMiddleButton = reader.GetBoolean("Application", "UseMiddleButton", false);

                HotkeyModifier = reader.GetInt32("Application", "HotKeyModifier", 0);
                HotkeyCode = reader.GetString("Application", "HotKeyCode");
                if (Version > 10)
                {
                    ExplorerLocation = ExplorerFolders.GetFolder(reader.GetString("Application", "ExplorerLocation"));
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

                // Each Group element becomes an AppGroup, and each of its Item children becomes an
                // AppItem whose Parent points back to that group.
                Groups = new ObservableCollection<AppGroup>(reader.GetGroupList<AppGroup>("Group", (System.Collections.Generic.List<AppGroup> list, XElement groupNode) =>
                {
                    AppGroup group = new AppGroup();
                    group.Name = groupNode.Attribute("Name").Value;
					foreach (XElement appNode in groupNode.Elements("Item"))
                    {
						AppItem item = new AppItem();
						item.Parent = group;
						item.Name = appNode.Attribute("Name").Value;
                        item.IconPath = GetXmlString(appNode.Attribute("IconPath").Value);
                        if (Version > 13)
                        {
                            // Files older than version 14 have no IconIndex attribute, so the item
                            // keeps the index AppItem starts with.
                            item.IconIndex = Convert.ToInt32(appNode.Attribute("IconIndex").Value);
                        }
                        item.Command = appNode.Attribute("Command").Value;
                        item.Parameters = GetXmlString(appNode.Attribute("Parameters").Value);
                        // Only the exact value "Y" counts as true, which matches what Save writes.
                        item.RunAsAdmin = (appNode.Attribute("RunAsAdmin").Value == "Y");
                        // Runs only after IconPath and IconIndex have been set.
                        item.LoadIcon(GetIconSize());

                        group.Apps.Add(item);
                    }


                    list.Add(group);

                }));

                LoadSuccess = true;

            }
			catch (FileNotFoundException)
			{
				//Expected condition at the beginning after initial install
                LoadSuccess = true;
            }

		}

		public override void Save()
        {
            if (!LoadSuccess)
            {
                //Only save the file if we were able to read it succesfully
                return;
            }

            ConfigWriter writer = null;

            try
            {
                // The file is written with CurrentVersion, so the next Load takes the newest
                // branch for every key.
                writer = new ConfigWriter(GetFilename(), CurrentVersion);
                writer.BeginGroup("Application");
                writer.SetValue("Transparency", Transparency);
                writer.SetValue("StartHidden", StartHidden);
                writer.SetValue("HideAfterRun", HideAfterRun);
                writer.SetValue("IconSize", IconSize);
                writer.SetValue("UseMiddleButton", UseMiddleButton);
                writer.SetValue("HotKeyModifier", HotkeyModifier);
                writer.SetValue("HotKeyCode", HotkeyCode);
                // The folder's Key is stored, and Load passes it back to
                // ExplorerFolders.GetFolder.
                writer.SetValue("ExplorerLocation", ExplorerLocation.Key);
                writer.EndGroup();
                writer.BeginGroup("Window");
                writer.SetValue("X", Left);
                writer.SetValue("Y", Top);
                writer.SetValue("Width", WinWidth);
                writer.EndGroup();

                // Writes each group as a Group element with one Item child per app; these
                // attribute names must match the ones Load reads.
                writer.SetGroupList<AppGroup>("Group", Groups, (System.Xml.XmlWriter w, AppGroup node) =>
                {
                    w.WriteAttributeString("Name", node.Name);
                    foreach (AppItem item in node.Apps)
                    {
                        w.WriteStartElement("Item");
                        w.WriteAttributeString("Name", item.Name);
                        w.WriteAttributeString("Command", item.Command);
                        w.WriteAttributeString("Parameters", item.Parameters);
                        w.WriteAttributeString("IconPath", item.IconPath);
                        // Invariant formatting keeps culture-specific characters out of the
                        // number.
                        w.WriteAttributeString("IconIndex", item.IconIndex.ToString(NumberFormatInfo.InvariantInfo));
                        w.WriteAttributeString("RunAsAdmin", (item.RunAsAdmin ? "Y" : "N"));
                        w.WriteEndElement();
                    }
                });
            }
            catch (System.Xml.XmlException x)
            {
                // An XML error is shown to the user rather than thrown, and the finally block
                // still closes the writer.
                MessageBox.Show(x.Message, Properties.Resources.AppName, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            finally
            {
                if (writer != null)
                {
                    writer.Close();
                }
            }
        }


        protected override void UpdateTitle()
        {
            // TitleDisplay 0 selects the basic application name; the base class handles any other
            // value.
            if (TitleDisplay == 0)
            {
                WindowTitle = Properties.Resources.AppNameBasic;

            }
            else
            {
                base.UpdateTitle();
            }
        }

    }
}
