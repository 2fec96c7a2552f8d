/*
 * Represents a position in source text as a one-based line and column. A location can turn itself
 * into a character index within a code string, and can hand off to LocationDistanceCalculator for
 * the distance between two locations. Locations compare by value: Equals, the hash code and the
 * equality operators use both fields, and ordering puts the line first and the column second.
 */
using System;
using System.Linq;

namespace TypeMock.Productivity.Common.Model
{
    public class CodeLocation : global::System.IEquatable<CodeLocation>, global::System.IComparable<CodeLocation>
    {
        public int Line { get; set; }

        public int Column { get; set; }

        /// <summary>
        /// With no arguments the location is the first character, since both fields are one-based.
        /// </summary>
        public CodeLocation()
        {
            Line = 1;
            Column = 1;
        }

        public CodeLocation(int line, int column)
        {
            Line = line;
            Column = column;
        }

        /// <summary>
        /// A calculator is built around this location and measures from relativeTo.
        /// </summary>
        public LocationDistance CalculateDifference(CodeLocation relativeTo)
        {
            var distanceCalculator = new LocationDistanceCalculator(this);
            return distanceCalculator.DistanceFrom(relativeTo);
        }

        /// <summary>
        /// Counting from beginning 
        /// </summary>
        public int CalculateAbsoluteOffset(string code)
        {
            // Lines are split on the line feed, so a "\r" before it stays in the line's length and
            // both Windows and bare line-feed endings count in full.
            var lines = code.Split('\n');

            // Every line before Line adds its length plus one for its '\n'; a Line of 1 or less
            // takes no lines and gives 0.
            var offset = lines.Take(Line - 1)
                .Sum(line => line.Length + 1);

            // "ab\r\ncd" and (2, 2) give 3 + 1 + 1 = 5, the index of 'd'.
            offset += Column - 1;
            return offset;
        }

        #region Default Implementation
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // An exact type match is required, so an instance of a derived type never equals a
            // CodeLocation.
            if (obj.GetType() != typeof(CodeLocation)) return false;
            return Equals((CodeLocation)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Scaling Line before the XOR keeps, for example, (1, 2) and (2, 1) from hashing
                // alike; unchecked lets the product wrap instead of throwing.
                return (Line * 397) ^ Column;
            }
        }
       
        public static bool operator ==(CodeLocation left, CodeLocation right)
        {
            return object.Equals(left, right);
        }

        public static bool operator !=(CodeLocation left, CodeLocation right)
        {
            return !object.Equals(left, right);
        }

        public bool Equals(CodeLocation other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            return other.Line == Line && other.Column == Column;
        }

        public int CompareTo(CodeLocation other)
        {
            // Line decides the order first, so (3, 9) comes before (4, 1) and gives -1; the column
            // decides only on equal lines.
            if (Line != other.Line)
                return Math.Sign(Line - other.Line);

            return Math.Sign(Column - other.Column);
        }

        public override string ToString()
        {
            return string.Format("({0}, {1})", Line, Column);
        }

        public static bool operator >(CodeLocation location1, CodeLocation location2)
        {
            return (location1.CompareTo(location2) > 0);
        }

        public static bool operator <(CodeLocation location1, CodeLocation location2)
        {
            return (location1.CompareTo(location2) < 0);
        }

        public static CodeLocation Max(CodeLocation location1, CodeLocation location2)
        {
            /**
             * That is a copy of System.Math.Max 
             * which is not generic though
             */
            if (location1 > location2)
                return location1;
            // When neither location is greater, including equal ones, location2 is returned.
            return location2;
        }

        #endregion
    }
}
