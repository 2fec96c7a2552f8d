using System.Drawing;

namespace TypeMock.Productivity.Common.Model
{
    /// <summary>
    /// A point in pixels, relative to the editor window the pop-ups are shown in.
    /// </summary>
    public class ScreenLocation
    {
        public int X { get; private set; }

        public int Y { get; private set; }

        public ScreenLocation(int x, int y)
        {
            X = x;
            Y = y;
        }

        public ScreenLocation(Point point) : this(point.X, point.Y)
        {
        }
    }
}
