/*
 * Builds one process-wide list of Explorer locations and looks entries up by key. Each entry pairs
 * a stable key with a localized display name and a location string. The static constructor fills
 * the list once, on first use of the class, and adds the Quick Access entry only when the OS
 * version is at least 10.0. A lookup with a key that matches nothing returns the Documents entry,
 * so a saved key that no longer matches still yields a location.
 */
using ExecPad.Properties;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace ExecPad
{
    /// <summary>
    /// Key is the culture-independent identifier that gets saved, Name is the localized text for
    /// display, and Location is built from "::{...}" segments joined by backslashes.
    /// </summary>
    class ExplorerFolder
    {
        public String Key { get; set; }
        public String Name { get; set; }
        public String Location { get; set; }
    }

    static class ExplorerFolders
    {
        /// <summary>
        /// An observable collection, so bound lists can show it; only the static constructor
        /// assigns it.
        /// </summary>
        public static ObservableCollection<ExplorerFolder> Folders { get; private set; }

        static ExplorerFolders()
        {
            var version = Environment.OSVersion;

            Folders = new ObservableCollection<ExplorerFolder>();
            Folders.Add(new ExplorerFolder
            {
                Key = "This PC",
                Name = Resources.ThisPC,
                Location = "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}"
            });
            Folders.Add(new ExplorerFolder
            {
                Key = "Documents",
                Name = Resources.Documents,
                Location = "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}\\::{450D8FBA-AD25-11D0-98A8-0800361B1103}"
            });
            Folders.Add(new ExplorerFolder
            {
                Key = "Pictures",
                Name = Resources.Pictures,
                Location = "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}\\::{3ADD1653-EB32-4cb0-BBD7-DFA0ABB5ACCA}"
            });
            Folders.Add(new ExplorerFolder
            {
                Key = "Videos",
                Name = Resources.Videos,
                Location = "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}\\::{A0953C92-50DC-43bf-BE83-3742FED03C9C}"
            });
            Folders.Add(new ExplorerFolder
            {
                Key = "Music",
                Name = Resources.Music,
                Location = "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}\\::{1CF1260C-4DD0-4ebb-811F-33C572699FDE}"
            });
            Folders.Add(new ExplorerFolder
            {
                Key = "Downloads",
                Name = Resources.Downloads,
                Location = "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}\\::{374DE290-123F-4565-9164-39C4925E467B}"
            });
            Folders.Add(new ExplorerFolder
            {
                Key = "Recycle Bin",
                Name = Resources.RecycleBin,
                Location = "::{645FF040-5081-101B-9F08-00AA002F954E}"
            });
            Folders.Add(new ExplorerFolder
            {
                Key = "Control Panel",
                Name = Resources.ControlPanel,
                Location = "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}\\::{21EC2020-3AEA-1069-A2DD-08002B30309D}"
            });
            Folders.Add(new ExplorerFolder
            {
                Key = "Devices and Printers",
                Name = Resources.PrintersDevices,
                Location = "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}\\::{21EC2020-3AEA-1069-A2DD-08002B30309D}\\::{A8A91A66-3A7D-4424-8D24-04E180695C7A}"
            });
            Folders.Add(new ExplorerFolder
            {
                Key = "Administrative Tools",
                Name = Resources.AdminTools,
                Location = "::{20D04FE0-3AEA-1069-A2D8-08002B30309D}\\::{21EC2020-3AEA-1069-A2DD-08002B30309D}\\::{D20EA4E1-3957-11d2-A40B-0C5020524153}"
            });
            // Quick Access is appended last, so the list holds ten entries before version 10.0 and
            // eleven from then on.
            if (version.Version >= new Version(10, 0))
            {
                Folders.Add(new ExplorerFolder
                {
                    Key = "Quick Access",
                    Name = Resources.QuickAccess,
                    Location = "::{679f85cb-0220-4080-b29b-5540cc05aab6}"
                });
            }
        }

        /// <summary>
        /// Compares keys with String.CompareTo, a culture-sensitive comparison, and takes the first
        /// match. A null key matches nothing, because CompareTo(null) is positive, so it returns
        /// Documents like any other unknown key.
        /// </summary>
        public static ExplorerFolder GetFolder(String Key)
        {
            var folder = Folders.Where(f => f.Key.CompareTo(Key) == 0).FirstOrDefault();
            if(folder == null)
            {
                return GetFolder("Documents");
            }
            else
            {
                return folder;
            }
        }
    }
}
