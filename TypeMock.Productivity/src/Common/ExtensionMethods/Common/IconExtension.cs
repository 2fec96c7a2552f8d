/*
 * Renders the icon into a new bitmap of the same size, drawn at the origin; the caller owns and
 * disposes the bitmap.
 */
using System.Drawing;
namespace TypeMock.Productivity.Common.ExtensionMethods.Common
{
  public static class IconExtension
  {
    public static Bitmap ToBitmap(this Icon icon)
    {
      Bitmap bmp = new Bitmap(icon.Width, icon.Height);
      using (Graphics g = Graphics.FromImage(bmp))
      {
        g.DrawIcon(icon, 0, 0);
      }
      return bmp;
    }
  }
}
