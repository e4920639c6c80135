/*
 * A bindable option that pairs a checked state with a name, an icon and an enabled flag; every
 * setter goes through BaseModel's SetProperty.
 */
using Evlavik.Utilities;
using System;
using System.Windows.Media.Imaging;

namespace ExecPad
{
    /// A boolean option combined with a label (and potentially more later)
    internal class BoolOption : BaseModel, ICloneable
    {
        private bool option;
        private string name;
        private BitmapSource iconImage;
        private bool enabled;

        public bool Option
        {
            get
            {
                return option;
            }
            set
            {
                SetProperty(ref option, value);
            }
        }


        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                SetProperty(ref name, value);
            }
        }

        public BitmapSource IconImage
        {
            get
            {
                return iconImage;
            }
            set
            {
                SetProperty(ref iconImage, value);
            }
        }

        /// <summary>
        /// This property indicates whether or not the menu item is enabled.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return enabled;
            }
            set
            {
                SetProperty(ref enabled, value);
            }

        }

        /// <summary>
        /// Both constructors start the option enabled; this one leaves Option false.
        /// </summary>
        public BoolOption()
        {
            Enabled = true;
        }

        public BoolOption(bool value)
        {
            Option = value;
            Enabled = true;
        }



        //Display the name in the in-place (ComboBox) editor
        public override string ToString()
        {
            // Falls back to the type's default text when no name has been set.
            if (name != null)
            {
                return name;
            }
            else
            {
                return base.ToString();
            }
        }

        /// <summary>
        /// MemberwiseClone makes a shallow copy, so the copy shares the same IconImage and name
        /// references.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }




    }
}
