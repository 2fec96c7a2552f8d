using System.Drawing;

namespace TypeMock.Productivity.Common
{
    /// <summary>
    /// The add-in's images, read once from the assembly's embedded resources.
    /// </summary>
    public static class CommandBar
    {
        private const string ISOLATOR_ICON_RESOURCE = "TypeMock.Productivity.Common.IsolatorIcon.ico";

        public static readonly Icon IsolatorIcon =
            new Icon(typeof(CommandBar).Assembly.GetManifestResourceStream(ISOLATOR_ICON_RESOURCE));
    }
}
