/*
 * Turns an HTML color string into a Color through ColorTranslator.
 */
using System.Drawing;

namespace Brivaro
{
	public static class Styles
	{
		// "#162029" -> Color.FromArgb(0x16, 0x20, 0x29)
		public static Color HexToColor(string hex)
		{
			return ColorTranslator.FromHtml(hex);
		}
	}
}
