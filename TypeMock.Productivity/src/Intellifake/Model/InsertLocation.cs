/*
 * Places where generated code can go; DTECodeGenerator maps each one to an inserter.
 */
namespace TypeMock.Productivity.Intellifake.Model
{
    public enum InsertLocation {
        Attribute, MethodStart, CursorLocation, FileStart
    }
}
