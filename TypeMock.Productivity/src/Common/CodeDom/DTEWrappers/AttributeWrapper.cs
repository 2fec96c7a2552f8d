/*
 * Adapts an automation-model attribute to IAttribute, exposing only its name, which is read from
 * the underlying attribute on each access.
 */
using EnvDTE80;
using TypeMock.Productivity.Common.Interfaces.CodeDom;
using TypeMock.Productivity.Intellifake.Interfaces.CodeDom;

namespace TypeMock.Productivity.Common.CodeDom.DTEWrappers
{
    public class AttributeWrapper : IAttribute
    {
        private readonly CodeAttribute2 attribute;

        public AttributeWrapper(CodeAttribute2 attribute)
        {
            this.attribute = attribute;
        }

        public string Name
        {
            get { return attribute.Name; }
        }
    }
}
