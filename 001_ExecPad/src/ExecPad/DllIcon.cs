/*
 * Pairs an icon resource index with its WPF image; AppDialog builds IconPickBox's list from these
 * objects.
 */
using Evlavik.Utilities;
using System.Windows.Media.Imaging;

namespace ExecPad
{
	public class DllIcon : BaseModel
	{
		private int iconIndex;

		public int IconIndex
		{
			get
			{
				return iconIndex;
			}
			set
			{
                SetProperty(ref iconIndex, value);
            }
		}

		private BitmapSource iconImage;

		public BitmapSource IconImage
		{
			get
			{
				return iconImage;
			}
			set
			{
                SetProperty(ref  iconImage, value);
			}
		}

	}
}
