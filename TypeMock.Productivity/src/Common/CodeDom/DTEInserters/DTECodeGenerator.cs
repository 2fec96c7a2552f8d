/*
 * Fills the base class's insertStrategies map with one inserter per insert location. All inserters
 * share the same DTE2 application object, so a caller can pick how to insert code by naming an
 * InsertLocation.
 */
using System;
using EnvDTE80;
using TypeMock.Productivity.Intellifake.Model;

namespace TypeMock.Productivity.Common.CodeDom.DTEInserters
{
    public class DTECodeGenerator : CodeGeneratorBase 
    {
        public DTECodeGenerator(DTE2 applicationObject)
        {
            // Every InsertLocation value (Attribute, MethodStart, CursorLocation, FileStart) gets
            // an entry, one per line.
            insertStrategies.Add(InsertLocation.Attribute, new AttributeInserter(applicationObject));
            insertStrategies.Add(InsertLocation.MethodStart, new MethodStartInserter(applicationObject));
            insertStrategies.Add(InsertLocation.CursorLocation, new CursorLocationInserter(applicationObject));
            insertStrategies.Add(InsertLocation.FileStart, new FileStartInserter(applicationObject));
        }
    }
}
