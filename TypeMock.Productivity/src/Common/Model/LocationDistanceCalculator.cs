/*
 * Converts between two positions and the line and column offset between them, treating lines and
 * columns independently.
 */
namespace TypeMock.Productivity.Common.Model
{
    public class LocationDistanceCalculator
    {
        private readonly CodeLocation originalLocation;

        public LocationDistanceCalculator(CodeLocation originalLocation)
        {
            this.originalLocation = originalLocation;
        }

        public LocationDistance DistanceFrom(CodeLocation other)
        {
            // Example: from (10,4) to (12,9) gives (2,5), and AddDistance with (2,5) from (10,4)
            // gives back (12,9).
            return new LocationDistance(other.Line- originalLocation.Line, other.Column - originalLocation.Column);
        }

        public CodeLocation AddDistance(LocationDistance distance)
        {
            return new CodeLocation(originalLocation.Line + distance.LineOffset,
                                    originalLocation.Column + distance.ColumnOffset);
        }
    }
}
