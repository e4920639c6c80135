/*
 * Holds the state behind the launcher window: a Configs object of groups and app items, five fixed
 * shortcut items, and lazily created commands for the view to bind to. Most command handlers open
 * a dialog on the "RootDialog" DialogHost or a Yes/No message box. When the user confirms, they
 * change configs.Groups or an item in place and then call SaveConfigs. Saving is queued on the UI
 * dispatcher and skipped while IsArranging is true, so drag-and-drop rearranging is written once,
 * when OnArrange turns the mode off. Confirmed option changes are passed on through OptionChanged
 * so the window can apply them.
 */
using Evlavik.Utilities;
using MaterialDesignThemes.Wpf;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace ExecPad
{
    internal class ExecPadModel : BaseModel
    {
        /// <summary>
        /// Placeholder items added to empty groups while arranging so those groups have something
        /// to drop onto. OnArrange creates the list when arranging starts, and sets it to null
        /// after removing the placeholders when arranging ends.
        /// </summary>
        private List<AppItem> TargetItems;
        /// <summary>
        /// Backing field for Configuration; the constructor fills it through that property before
        /// anything else reads it.
        /// </summary>
        private Configs configs;

        public bool IsBasicVersion => true;

        /// <summary>
        /// Raised by OnOption only after a confirmed options dialog has been written into configs;
        /// the args carry that same configs instance.
        /// </summary>
        public event EventHandler<OptionUpdateEventArgs> OptionChanged;

        /// <summary>
        /// Backing fields for the ICommand properties below; each is built on the first read of its
        /// property and reused after that.
        /// </summary>
        private RelayCommand<AppGroup> AddItemCmd; 
        private RelayCommand<AppGroup> AddAboveCmd;
        private RelayCommand<AppGroup> AddBelowCmd;
        private RelayCommand<AppGroup> AddGroupCmd;
        private RelayCommand<AppGroup> DeleteGroupCmd;
        private RelayCommand<AppGroup> EditGroupCmd;
        private RelayCommand<AppItem> EditItemCmd;
        private RelayCommand<AppItem> DeleteItemCmd;
        private RelayCommand<object> OptionCmd;
        private RelayCommand<SystemActionType> SystemCmd;
        private RelayCommand<object> ArrangeCmd;
        private RelayCommand<object> helpCmd;

        /// <summary>
        /// Backing field for IsArranging; SaveConfigs and OnAddGroup read it through the property
        /// to decide whether to save and whether to add a drop target.
        /// </summary>
        private bool isArranging;
        /// <summary>
        /// Order matters: Configuration must be assigned and loaded first, because the fixed items
        /// below are built from its icon size and explorer location.
        /// </summary>
        public ExecPadModel()
        {
            Configuration = new BasicConfigs();
            // configs here is the instance the Configuration setter has just stored.
            configs.Load();
            IsArranging = false;


            AppItem item = new AppItem()
            {
                Command = "%windir%\\system32\\taskmgr.exe",
                Name = Properties.Resources.TaskMgr
            };
            item.LoadIcon(configs.GetIconSize());
            TaskManagerItem = item;

            // Explorer opens at the configured folder; for a location of C:\Work the parameters
            // become "/e,C:\Work". The string is fixed now, so OnOption rebuilds it after the
            // options change.
            item = new AppItem()
            {
                Command = "%windir%\\explorer.exe",
                Name = Properties.Resources.FileExplorer,
                Parameters = string.Format("/e,{0}", configs.ExplorerLocation.Location)
            };
            item.LoadIcon(configs.GetIconSize());
            ExplorerItem = item;

            // The Run item gets a bundled image directly and has no Command, so LoadIcon is not
            // called for it.
            item = new RunAppItem()
            {
                Name = Properties.Resources.Run,
                IconImage = ImageUtils.GetResImage("Run.png")
            };
            RunCmdItem = item;

            item = new AppItem()
            {
                Command = "%windir%\\system32\\control.exe",
                Name = Properties.Resources.ControlPanel
            };
            item.LoadIcon(configs.GetIconSize());
            ControlPanelItem = item;

            // The command is explorer with a shell parameter, while IconPath names a different
            // executable as the icon source.
            item = new AppItem()
            {
                Command = "%windir%\\explorer.exe",
                Name = Properties.Resources.PcSettings,
                Parameters = "shell:AppsFolder\\Windows.ImmersiveControlPanel_cw5n1h2txyewy!microsoft.windows.immersivecontrolpanel",
                IconPath = "%windir%\\ImmersiveControlPanel\\SystemSettings.exe"
            };
            item.LoadIcon(configs.GetIconSize());
            PcSettingsItem = item;
        }

        /// <summary>
        /// purchaseCmd is declared further down; both commands ignore their parameter.
        /// </summary>
        public ICommand HelpCommand => helpCmd ?? (helpCmd = new RelayCommand<object>( (p) => { OnHelp(); }));

        public ICommand PurchaseCommand => purchaseCmd ?? (purchaseCmd = new RelayCommand<object>((p) => { OnPurchase(); }));

        public bool IsArranging
        {
            get { return isArranging; }
            set { SetProperty(ref isArranging, value); }
        }

        public ICommand AddItemCommand => AddItemCmd ?? (AddItemCmd = new RelayCommand<AppGroup>((param) => { OnAddItem(param); }));
        /// <summary>
        /// AddAbove, AddBelow and AddGroup differ only in the Above argument they pass: true (the
        /// default), false and null.
        /// </summary>
        public ICommand AddAboveCommand => AddAboveCmd ?? (AddAboveCmd = new RelayCommand<AppGroup>((param) => { OnAddGroup(param); }));
        public ICommand AddBelowCommand => AddBelowCmd ?? (AddBelowCmd = new RelayCommand<AppGroup>((param) => { OnAddGroup(param, false); }));
        public ICommand AddGroupCommand => AddGroupCmd ?? (AddGroupCmd = new RelayCommand<AppGroup>((param) => { OnAddGroup(param, null); }));
        public ICommand DeleteGroupCommand => DeleteGroupCmd ?? (DeleteGroupCmd = new RelayCommand<AppGroup>((param) => { OnDelGroup(param); }));
        public ICommand EditGroupCommand => EditGroupCmd ?? (EditGroupCmd = new RelayCommand<AppGroup>((param) => { OnEditGroup(param); }));
        public ICommand EditItemCommand => EditItemCmd ?? (EditItemCmd = new RelayCommand<AppItem>((param) => { OnEditItem(param); }));
        public ICommand DeleteItemCommand => DeleteItemCmd ?? (DeleteItemCmd = new RelayCommand<AppItem>((param) => { OnDeleteItem(param); }));
        public ICommand OptionCommand => OptionCmd ?? (OptionCmd = new RelayCommand<object>((param) => { OnOption(); }));
        public ICommand SystemCommand => SystemCmd ?? (SystemCmd = new RelayCommand<SystemActionType>((param) => { OnSystemAction(param); }));
        public ICommand ArrangeCommand => ArrangeCmd ?? (ArrangeCmd = new RelayCommand<object>((param) => { OnArrange(); }));

        public Configs Configuration
        {
            get { return configs; }
            set { SetProperty(ref configs, value); }
        }

        private AppItem taskManagerItem;
        public AppItem TaskManagerItem
        {
            get { return taskManagerItem; }
            set { SetProperty(ref taskManagerItem, value); }
        }

        private AppItem explorerItem;
        public AppItem ExplorerItem
        {
            get { return explorerItem; }
            set { SetProperty(ref explorerItem, value); }
        }

        private AppItem runCmdItem;
        public AppItem RunCmdItem
        {
            get { return runCmdItem; }
            set { SetProperty(ref runCmdItem, value); }
        }

        private AppItem controlPanelItem;
        public AppItem ControlPanelItem
        {
            get { return controlPanelItem; }
            set { SetProperty(ref controlPanelItem, value); }
        }

        private AppItem pcSettingsItem;
        public AppItem PcSettingsItem
        {
            get { return pcSettingsItem; }
            set { SetProperty(ref pcSettingsItem, value); }
        }

        /// <summary>
        /// async void, so callers don't wait for the write. While arranging the save is skipped,
        /// and OnArrange's final call writes the result instead.
        /// </summary>
        private async void SaveConfigs()
        {
            await Application.Current.Dispatcher.InvokeAsync(() =>
            {
                if (!IsArranging)
                    configs.Save();
            });           
        }

        /// <summary>
        /// Raises OptionChanged; it is virtual so a subclass can change how listeners are notified.
        /// </summary>
        protected virtual void OnOptionUpdate(OptionUpdateEventArgs e)
        {
            OptionChanged?.Invoke(this, e);
        }

        /// <summary>
        /// The dialog edits a fresh AppGroup, and its result is cast to bool. Above picks the slot:
        /// with CurGroup at index 2, true inserts at 2 (before it), false inserts at 3 (after it),
        /// and null appends to the end.
        /// </summary>
        private async void OnAddGroup(AppGroup CurGroup, bool? Above = true)
        {
            var dlg = new GroupDialog()
            {
                DataContext = new AppGroup()
            };

            var r = await DialogHost.Show(dlg, "RootDialog");
            if ((bool)r)
            {
                var index = configs.Groups.IndexOf(CurGroup);
                var group = (AppGroup)dlg.DataContext;
                if (Above != null)
                {
                    configs.Groups.Insert((bool)Above ? index : index + 1, group);
                }
                else
                {
                    configs.Groups.Add(group);
                }

                // A group added during arranging is empty, so it gets a drop target like the empty
                // groups marked when arranging began.
                if (IsArranging)
                    AddTargetItem(group);

                SaveConfigs();
            }
        }

        /// <summary>
        /// Parent is set to the group so that delete and drag-move can later find the Apps list
        /// that holds the item.
        /// </summary>
        private async void OnAddItem(AppGroup parent)
        {
            var dlg = new AppDialog()
            {
                DataContext = new AppItem()
            };

            var r = await DialogHost.Show(dlg, "RootDialog");
            if ((bool)r)
            {
                var item = (AppItem)dlg.DataContext;
                item.LoadIcon(configs.GetIconSize());
                item.Parent = parent;
                parent.Apps.Add(item);
                SaveConfigs();
            }
        }

        /// <summary>
        /// Removing the group after a Yes answer also drops every item in its Apps from configs.
        /// </summary>
        private void OnDelGroup(AppGroup group)
        {
            var res = MessageBox.Show(string.Format(Properties.Resources.AskDelGroup, group.Name),
                Properties.Resources.AppName, MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (res == MessageBoxResult.Yes)
            {
                configs.Groups.Remove(group);
                SaveConfigs();
            }
        }

        /// <summary>
        /// Relies on item.Parent naming the group whose Apps list holds the item.
        /// </summary>
        private void OnDeleteItem(AppItem item)
        {
            var res = MessageBox.Show(string.Format(Properties.Resources.AskDelItem, item.Name),
                Properties.Resources.AppName, MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (res == MessageBoxResult.Yes)
            {
                item.Parent.Apps.Remove(item);
                SaveConfigs();
            }
        }

        /// <summary>
        /// The dialog edits a clone, so Cancel leaves the group untouched. On confirm, only the
        /// name and colour settings are copied back, so the group keeps its identity, its place in
        /// Groups and its Apps.
        /// </summary>
        private async void OnEditGroup(AppGroup group)
        {
            var dlg = new GroupDialog()
            {
                DataContext = group.Clone()
            };

            var r = await DialogHost.Show(dlg, "RootDialog");
            if ((bool)r)
            {
                var newgrp = (AppGroup)dlg.DataContext;
                group.Name = newgrp.Name;
                group.Background = newgrp.Background;
                group.IsDefaultBackground = newgrp.IsDefaultBackground;
                group.Foreground = newgrp.Foreground;
                group.IsDefaultForeground = newgrp.IsDefaultForeground;
                SaveConfigs();
            }
        }

        /// <summary>
        /// OptionModel is built from configs, and SaveToConfigs writes it back only on confirm.
        /// After that, listeners are notified and the settings are saved.
        /// </summary>
        private async void OnOption()
        {
            var dlg = new BasicOptionsDialog()
            {
                DataContext = new OptionModel(configs)
            };

            var r = await DialogHost.Show(dlg, "RootDialog");
            if((bool)r)
            {
                var opts = (OptionModel)dlg.DataContext;
                opts.SaveToConfigs(configs);
                // Rebuilt here because the constructor formatted the parameter from the location
                // as it was then.
                ExplorerItem.Parameters = $"/e,{configs.ExplorerLocation.Location}";

                OnOptionUpdate(new OptionUpdateEventArgs()
                {
                    Configuration = configs
                });

                SaveConfigs();
            }
        }

        /// <summary>
        /// Works like OnEditGroup on a clone. LoadIcon runs again because the icon path, icon index
        /// or command may have changed.
        /// </summary>
        private async void OnEditItem(AppItem item)
        {
            var dlg = new AppDialog()
            {
                DataContext = item.Clone()
            };

            var r = await DialogHost.Show(dlg, "RootDialog");
            if ((bool)r)
            {
                var newitem = (AppItem)dlg.DataContext;
                item.Name = newitem.Name;
                item.IconPath = newitem.IconPath;
                item.IconIndex = newitem.IconIndex;
                item.Command = newitem.Command;
                item.Parameters = newitem.Parameters;
                item.RunAsAdmin = newitem.RunAsAdmin;

                item.LoadIcon(configs.GetIconSize());
                SaveConfigs();
            }
        }

        /// <summary>
        /// Each case maps to one native Windows call. SetSuspendState's first argument picks
        /// hibernate (true) or sleep (false). Disconnecting the current session leaves the console
        /// at the sign-in screen. Values outside these cases do nothing.
        /// </summary>
        private void OnSystemAction(SystemActionType type)
        {
            switch(type)
            {
                case SystemActionType.Lock:
                    NativeMethods.LockWorkStation();
                    break;
                case SystemActionType.Logout:
                    NativeMethods.ExitWindowsEx(NativeMethods.ExitWindowsFlags.LogOff,
                        NativeMethods.ShutdownReason.FlagPlanned);
                    break;
                case SystemActionType.Shutdown:
                    NativeMethods.ShutdownSystem(NativeMethods.ExitWindowsFlags.PowerOff);
                    break;
                case SystemActionType.Reboot:
                    NativeMethods.ShutdownSystem(NativeMethods.ExitWindowsFlags.Reboot);
                    break;
                case SystemActionType.Standby:
                    NativeMethods.SetSuspendState(false, false, false);
                    break;
                case SystemActionType.Hibernate:
                    NativeMethods.SetSuspendState(true, false, true);
                    break;
                case SystemActionType.SwitchUser:
                    NativeMethods.WTSDisconnectSession(NativeMethods.WTS_CURRENT_SERVER_HANDLE,
                        NativeMethods.WTS_CURRENT_SESSION, false);
                    break;
            }
        }

        /// <summary>
        /// Toggles arrange mode. Turning it on gives each empty group a placeholder to drop onto.
        /// Turning it off removes the placeholders and then saves, since SaveConfigs skipped every
        /// save while arranging.
        /// </summary>
        private void OnArrange()
        {
            IsArranging = !IsArranging;
            if (IsArranging)
            {
                TargetItems = new List<AppItem>();
                foreach (var item in configs.Groups)
                {
                    if(item.Apps.Count == 0)
                    {
                        AddTargetItem(item);
                    }
                }
            }
            else
            {
                // Removal goes through Parent rather than the group the placeholder was added to,
                // so a placeholder that was dragged to another group is still found.
                foreach (var target in TargetItems)
                {
                    target.Parent.Apps.Remove(target);
                }
                TargetItems.Clear();
                TargetItems = null;
                SaveConfigs();
            }
        }

        /// <summary>
        /// Builds a placeholder with a packed resource icon and records it in TargetItems so that
        /// OnArrange can remove it. Callers use it only while IsArranging is true, when TargetItems
        /// exists.
        /// </summary>
        private AppItem AddTargetItem(AppGroup group)
        {
            var img = new System.Windows.Media.Imaging.BitmapImage();
            img.BeginInit();
            img.UriSource = new Uri("pack://application:,,,/ExecPad;component/Res/Target.png");
            img.EndInit();
            var item = new AppItem()
            {
                Name = Properties.Resources.DragDropTarget,
                IconImage = img,
            };
            item.Parent = group;
            group.Apps.Add(item);
            TargetItems.Add(item);

            return item;
        }

        private RelayCommand<object> purchaseCmd;

        #region Non-ConsumablePurchase

            /// <summary>
            /// Opens the vendor page with the default handler. A Win32Exception, for example when
            /// no handler is registered, is shown in a message box instead of propagating.
            /// </summary>
            private void OnPurchase()
        {
            String url = "http://www.vendor.example";
            try
            {
                System.Diagnostics.Process.Start(url);
            }
            catch (System.ComponentModel.Win32Exception noBrowser)
            {
                System.Windows.MessageBox.Show(noBrowser.Message, Properties.Resources.AppNameBasic, 
                    MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// UseShellExecute lets the shell open the guide with its associated viewer. The relative
        /// file name resolves against the process's current directory.
        /// </summary>
        private void OnHelp()
        {
            String url = "ExecPadGuide.pdf";
            System.Diagnostics.ProcessStartInfo ProcessStart = new System.Diagnostics.ProcessStartInfo();
            ProcessStart.FileName = url;
            ProcessStart.UseShellExecute = true;
            try
            {
                System.Diagnostics.Process.Start(ProcessStart);
            }
            catch (System.ComponentModel.Win32Exception noBrowser)
            {
                System.Windows.MessageBox.Show(noBrowser.Message, Properties.Resources.AppNameBasic, 
                    MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }


        #endregion

        /// <summary>
        /// Event data for OptionChanged; Configuration refers to the model's own configs after the
        /// options were saved into it.
        /// </summary>
        public class OptionUpdateEventArgs: EventArgs
        {
            public Configs Configuration;
        }
    }
}
