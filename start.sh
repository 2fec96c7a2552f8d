#!/bin/sh
# Starts the program on a solution: builds the add-in, its plug-in and the Visual Studio stand-in (devenv.exe with
# libuser32.so), installs (stands in for the product's installer: the install folder out/install with
# Extensions/Isolator.Productivity.SuggestionProvider.dll, installDir under HKLM\SOFTWARE\TypeMock\TypeMock.NET in
# Mono's registry), puts the add-in in the Addins folder beside devenv.exe and runs devenv.exe on the solution.
# Usage: [VSLogLevel=3 VSLogDir=/some/dir] ./start.sh path/to/Solution.sln   (needs a display, e.g. under xvfb-run -a)
# Tracing: VSLogLevel and VSLogDir are written to the registry when set, removed when not.
set -e
[ -f "$1" ] || { echo "usage: $0 path/to/Solution.sln" >&2; exit 2; }
sln=$(realpath "$1")
root=$(cd "$(dirname "$0")" && pwd)
install=$root/out/install
addin=$root/TypeMock.Productivity/bin/Debug
devenv=$root/stubs/VisualStudio/bin/Debug

for project in TypeMock.Productivity/TypeMock.Productivity.csproj \
	Isolator.Productivity.SuggestionProvider/Isolator.Productivity.SuggestionProvider.csproj stubs/VisualStudio/devenv.csproj; do
	dotnet build "$root/$project" -nologo -v q -clp:NoSummary
done

mkdir -p "$install/Extensions" "$devenv/Addins"
cp "$root/Isolator.Productivity.SuggestionProvider/bin/Debug/Isolator.Productivity.SuggestionProvider.dll" "$install/Extensions/"
cp "$addin"/*.dll "$devenv/Addins/"
cp "$(find "$root/TypeMock.Productivity" -name TypeMock.Productivity.AddIn | head -n 1)" "$devenv/Addins/"

# The registry write: a few lines of C# run by Mono, so the values land wherever Mono keeps Registry.LocalMachine
# (MONO_REGISTRY_PATH, when set, points it at another folder for the write and for devenv alike).
cat > "$root/out/regwrite.cs" <<'EOF'
using Microsoft.Win32;
class RegWrite
{
	static void Main(string[] args)
	{
		using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\TypeMock\TypeMock.NET"))
			foreach (string arg in args)
			{
				string name = arg.Substring(0, arg.IndexOf('=')), value = arg.Substring(name.Length + 1);
				if (value.Length > 0) key.SetValue(name, value); else key.DeleteValue(name, false);
			}
	}
}
EOF
mcs -nologo -out:"$root/out/regwrite.exe" "$root/out/regwrite.cs"
mono "$root/out/regwrite.exe" "installDir=$install" "VSLogLevel=${VSLogLevel:-}" "VSLogDir=${VSLogDir:-}"

MONO_IOMAP=all exec mono "$devenv/devenv.exe" "$sln"
