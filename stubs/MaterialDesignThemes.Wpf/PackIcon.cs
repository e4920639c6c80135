// Stand-in for MaterialDesignThemes' PackIcon (the package is not served here): shows the glyph of its Kind.
using System.Windows.Controls;

namespace MaterialDesignThemes.Wpf
{
    public enum PackIconKind
    {
        Close
    }

    public class PackIcon : TextBlock
    {
        private PackIconKind kind;

        public PackIconKind Kind
        {
            get { return kind; }
            set
            {
                kind = value;
                Text = "\u2715";
            }
        }
    }
}
