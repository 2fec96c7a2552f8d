/*
 * Holds a line offset and a column offset between two code locations, compared by value so that
 * two distances with equal offsets are equal.
 */
using System;

namespace TypeMock.Productivity.Common.Model {
   public class LocationDistance : IEquatable<LocationDistance> {
      public LocationDistance(int lineOffset, int columnOffset) {
         LineOffset = lineOffset;
         ColumnOffset = columnOffset;
      }

      /// <summary>
      /// Both offsets are settable and feed GetHashCode, so changing one while the object is a key
      /// in a hashed collection leaves it filed under the old hash.
      /// </summary>
      public int ColumnOffset { get; set; }

      public int LineOffset { get; set; }

      #region IEquatable<LocationDistance> Members

      public bool Equals(LocationDistance other) {
         if (ReferenceEquals(null, other)) return false;
         if (ReferenceEquals(this, other)) return true;
         return other.ColumnOffset == ColumnOffset && other.LineOffset == LineOffset;
      }

      #endregion

      public override bool Equals(object obj) {
         if (ReferenceEquals(null, obj)) return false;
         if (ReferenceEquals(this, obj)) return true;
         // Requires the exact type, so an instance of a derived class never equals a
         // LocationDistance, even with the same offsets.
         if (obj.GetType() != typeof (LocationDistance)) return false;
         return Equals((LocationDistance) obj);
      }

      /// <summary>
      /// Hash mixes both offsets, e.g. (2, 3) gives 3*397 ^ 2 = 1189; unchecked lets large offsets
      /// wrap instead of throwing.
      /// </summary>
      public override int GetHashCode() {
         unchecked {
            return (ColumnOffset*397) ^ LineOffset;
         }
      }
   }
}
