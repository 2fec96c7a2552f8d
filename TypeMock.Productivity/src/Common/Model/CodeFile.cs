/*
 * Holds a source file's path and full text, both set only in the constructor.
 */
namespace TypeMock.Productivity.Common.Model {
    public class CodeFile {
        public CodeFile(string path, string code) {
            Path = path;
            Code = code;
        }

        public string Path {
            get; private set;
        }

        public string Code {
            get; private set;
        }
    }
}
