/*
 * Parses "#AARRGGBB" hex; on little-endian machines bytes[3] is the highest byte, which becomes
 * alpha.
 */
using System;
using System.Globalization;
using System.Windows.Media;

namespace ExecPad
{
	public static class ColorExtensions
	{
		public static Color FromString(string TextColour)
		{
			byte[] bytes = BitConverter.GetBytes(int.Parse(TextColour.Substring(1), NumberStyles.HexNumber, NumberFormatInfo.InvariantInfo));
			return Color.FromArgb(bytes[3], bytes[2], bytes[1], bytes[0]);
		}
	}

}
