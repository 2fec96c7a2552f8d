/*
 * Static factories that wrap Visual Studio code-model objects in the program's attribute and
 * method wrappers, so callers work with IAttribute and IMethod instead of DTE types.
 */
using EnvDTE80;
using TypeMock.Productivity.Common.Interfaces.CodeDom;
using TypeMock.Productivity.Intellifake.Interfaces.CodeDom;

namespace TypeMock.Productivity.Common.CodeDom.DTEWrappers
{
    public class DTEDomFactory
    {
        public static IAttribute CreateAttribute(CodeAttribute2 attribute)
        {
            return new AttributeWrapper(attribute);
        }

        public static IMethod CreateMethod(CodeFunction2 method)
        {
            return new MethodWrapper(method);
        }
    }
}
