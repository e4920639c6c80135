/*
 * Holds one named group of launcher entries and the group's colours. A new group takes the theme's
 * light primary brush colours and has both default flags set. It owns an observable list of
 * AppItem entries, which Configs.RefreshIcons walks when icons are reloaded.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using Evlavik.Utilities;

namespace ExecPad
{
    internal class AppGroup : BaseModel, ICloneable
    {
        public ObservableCollection<AppItem> Apps { get; private set; }

        private string name;
        private Color background;
        private Color foreground;
        private bool isDefaultBackground;
        private bool isDefaultForeground;

        public string Name
        {
            get { return name; }
            set { SetProperty(ref name, value); }
        }

        public Color Background
        {
            get { return background; }
            set { SetProperty(ref background, value); }
        }

        public Color Foreground
        {
            get { return foreground; }
            set { SetProperty(ref foreground, value); }
        }

        public bool IsDefaultBackground
        {
            get { return isDefaultBackground; }
            set { SetProperty(ref isDefaultBackground, value); }
        }

        public bool IsDefaultForeground
        {
            get { return isDefaultForeground; }
            set { SetProperty(ref isDefaultForeground, value); }
        }

        public AppGroup()
        {
            // Both colours come from application resources, so an Application with these brush
            // keys must exist before a group is constructed; FindResource throws when a key is
            // absent.
            Background = ((SolidColorBrush)Application.Current.FindResource("PrimaryHueLightBrush")).Color;
            Foreground = ((SolidColorBrush)Application.Current.FindResource("PrimaryHueLightForegroundBrush")).Color;
            IsDefaultBackground = true;
            IsDefaultForeground = true;

            Apps = new ObservableCollection<AppItem>();
        }

        public object Clone()
        {
            // MemberwiseClone makes a shallow copy, so the copy shares the same Apps collection
            // instance as the source.
            return this.MemberwiseClone();
        }
    }
}
