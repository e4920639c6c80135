/*
 * Code-behind for the launcher window. It shows the window from a middle-click mouse hook or a
 * global hotkey, keeps it inside the working area of the monitor under the cursor, and hides it
 * rather than closing it from the close button. Settings come from the ExecPadModel in
 * DataContext, and opacity, hotkey and hook are applied again when the model raises OptionChanged.
 * Dropping onto a group card either adds dropped files as new items and saves at once, or moves an
 * existing item in arrange mode and leaves saving to the model.
 */
using Evlavik.Utilities;
using MaterialDesignThemes.Wpf;
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Shapes;
using Point = System.Windows.Point;

namespace ExecPad
{
    /// <summary>
    /// MainWindow.xaml 
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Created in Window_Loaded and unregistered in Window_Closed.
        /// </summary>
        private GlobalHotkey Hotkey;

        /// <summary>
        /// The cast relies on DataContext being an ExecPadModel once InitializeComponent returns.
        /// The handler is always attached, but the hook is subscribed only when the middle-button
        /// option is on.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            MouseHook.MouseUp += MouseHook_MouseUp;
            if (((ExecPadModel)DataContext).Configuration.UseMiddleButton)
            {
                MouseHook.Subscribe();
            }
        }

        /// <summary>
        /// Only middle-button releases are marked handled and open the window; other buttons are
        /// left alone.
        /// </summary>
        private void MouseHook_MouseUp(object sender, MouseHook.MouseHookEventArgs e)
        {
            if (e.Button == MouseButton.Middle)
            {
                e.Handled = true;
                ShowWindow();
            }
        }

        /// <summary>
        /// With CentreWin, the window is centred on the cursor and then clamped. For example, with
        /// the mouse at (800, 600) and a 400x300 window, Left is 600 and Top is 450, before any
        /// shift into the working area.
        /// </summary>
        private void ShowWindow()
        {
            if (((ExecPadModel)DataContext).Configuration.CentreWin)
            {
                var CurMouse = NativeMethods.GetMousePosition();
                Left = CurMouse.X - (ActualWidth / 2);
                Top = CurMouse.Y - (ActualHeight / 2);
                EnsureWindowVisible(CurMouse);
            }
            Show();
            Activate();
            // Setting Topmost on and then off brings the window to the front once without leaving
            // it always on top.
            Topmost = true;    // important
            Topmost = false;
        }

        /// <summary>
        /// Shifts the window by the amount it overhangs the working area. For example, with an area
        /// bottom of 1040 and a window bottom of 1100, Top moves up 60. A Top of -20 against an
        /// area top of 0 subtracts -20, which brings Top to 0.
        /// </summary>
        private void EnsureWindowVisible(Point CurPos)
        {
            var area = NativeMethods.GetWorkingAreaFromPoint(CurPos);
            var CurrentRect = new Rect(Left, Top, ActualWidth, ActualHeight);
            if (!area.Contains(CurrentRect))
            {
                if (CurrentRect.Bottom > area.Bottom)
                    Top -= (CurrentRect.Bottom - area.Bottom);
                if (CurrentRect.Top < area.Top)
                    Top -= (CurrentRect.Top - area.Top);
                if (CurrentRect.Right > area.Right)
                    Left -= (CurrentRect.Right - area.Right);
                if (CurrentRect.Left < area.Left)
                    Left -= (CurrentRect.Left - area.Left);
            }
        }

        /// <summary>
        /// Hiding keeps the hotkey and mouse hook registered, because Window_Closed, which removes
        /// them, does not run.
        /// </summary>
        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Hide();
        }

        private void WinCaption_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        /// <summary>
        /// Only decides whether to hide after a click, according to HideAfterRun.
        /// </summary>
        private void AppBtn_Click(object sender, RoutedEventArgs e)
        {
            if (((ExecPadModel)DataContext).Configuration.HideAfterRun)
            {
                Hide();
            }
        }

        private void AppBtn_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (((ExecPadModel)DataContext).IsArranging)
            {
                // While arranging, pressing an item drags it instead of launching it.
                e.Handled = true;
                var button = (Button)sender;
                // The payload is the button's DataContext, the AppItem, which GroupCard_DragOver
                // and GroupCard_Drop look for by type.
                DragDrop.DoDragDrop(button, button.DataContext, DragDropEffects.Move);
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            MouseHook.Unsubscribe();
            Hotkey.Unregister();
        }

        /// <summary>
        /// The hotkey is registered once the window has loaded. The OptionChanged handler then
        /// re-registers it and turns the hook on or off to match the new settings.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            var model = (ExecPadModel)DataContext;

            Opacity = model.Configuration.Transparency;
            if (model.Configuration.StartHidden)
                Hide();

            Hotkey = new GlobalHotkey();
            RegisterHotkey(model.Configuration.HotkeyModifier, model.Configuration.HotkeyCode);
            model.OptionChanged += (s, e1) =>
            {
                Opacity = e1.Configuration.Transparency;
                RegisterHotkey(model.Configuration.HotkeyModifier, model.Configuration.HotkeyCode);

                if (model.Configuration.UseMiddleButton)
                    MouseHook.Subscribe();
                else
                    MouseHook.Unsubscribe();
            };
        }

        private void RegisterHotkey(int Modifier, string KeyCode)
        {
            Hotkey.Register(Modifier, KeyCode, (GlobalHotkey obj) =>
            {
                ShowWindow();
            });
        }

        /// <summary>
        /// Saves directly, without the model's IsArranging check, then closes, which triggers
        /// Window_Closed.
        /// </summary>
        private void Exit_Click(object sender, RoutedEventArgs e)
        {            
            ((ExecPadModel)DataContext).Configuration.Save();
            Close();
        }

        private void About_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new AboutDialog();
            DialogHost.Show(dlg, "RootDialog");
        }

        /// <summary>
        /// Files from outside are offered as a link and internal AppItem drags as a move; anything
        /// else is refused.
        /// </summary>
        private void GroupCard_DragOver(object sender, System.Windows.DragEventArgs e)
        {
            if (e.Data.GetDataPresent(System.Windows.DataFormats.FileDrop))
            {
                e.Effects = DragDropEffects.Link;
            }
            else if (e.Data.GetDataPresent(typeof(AppItem)))
            {
                e.Effects = DragDropEffects.Move;
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }
        }

        /// <summary>
        /// Each dropped file becomes an item named after the file without its extension, so
        /// C:\Tools\notepad++.exe becomes "notepad++". Files are saved at once, even outside
        /// arrange mode.
        /// </summary>
        private void GroupCard_Drop(object sender, System.Windows.DragEventArgs e)
        {
            if (e.Data.GetDataPresent(System.Windows.DataFormats.FileDrop))
            {
                var card = (Card)sender;
                var group = (AppGroup)card.DataContext;

                String[] files = (String[])e.Data.GetData(System.Windows.DataFormats.FileDrop, false);
                var configs = ((ExecPadModel)DataContext).Configuration;
                foreach (String file in files)
                {
                    var item = new AppItem();
                    item.Command = file;
                    item.Name = System.IO.Path.GetFileNameWithoutExtension(file);
                    item.LoadIcon(configs.GetIconSize());
                    item.Parent = group;
                    group.Apps.Add(item);
                }
                configs.Save();
            }
            else if (e.Data.GetDataPresent(typeof(AppItem)))
            {
                var group = (AppGroup)((Card)sender).DataContext;
                var item = (AppItem)e.Data.GetData(typeof(AppItem));
                // The element under the pointer supplies the target if its DataContext is an
                // AppItem; dropping an item on itself changes nothing.
                var target = (e.OriginalSource as FrameworkElement)?.DataContext as AppItem;
                if (target != item)
                {
                    // Before the item it was dropped on, else at the end; saved when arranging is done.
                    item.Parent.Apps.Remove(item);
                    // The index is looked up after removal. With Apps [A, B, C], dragging A onto C
                    // removes A to give [B, C], finds C at 1 and inserts there, giving [B, A, C].
                    var index = group.Apps.IndexOf(target);
                    group.Apps.Insert(index < 0 ? group.Apps.Count : index, item);
                    item.Parent = group;
                }
            }
        }

        /// <summary>
        /// Re-clamps after a resize, using the monitor under the current mouse position.
        /// </summary>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            EnsureWindowVisible(NativeMethods.GetMousePosition());
        }
    }
}
