using System.Collections.Generic;
using TypeMock.Productivity.Common.Interfaces;

namespace TypeMock.Productivity.Intellifake.Model {
   /// <summary>
   /// Subclasses fill insertStrategies; the indexer throws KeyNotFoundException for a location
   /// with no registered inserter.
   /// </summary>
   public abstract class CodeGeneratorBase {
      protected readonly Dictionary<InsertLocation, ICodeInserter> insertStrategies = new Dictionary<InsertLocation, ICodeInserter>();

      public ICodeInserter this[InsertLocation insertLocation] {
         get { return insertStrategies[insertLocation]; }
      }
   }
}
