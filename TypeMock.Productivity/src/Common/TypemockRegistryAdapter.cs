/*
 * Finds the Isolator registry key under HKEY_LOCAL_MACHINE, trying the Wow6432Node path first and
 * then the plain 32-bit path, and reads the installation directory from it.
 */
using Microsoft.Win32;
namespace TypeMock.Productivity.Common
{
	public class TypemockRegistryAdapter
	{
		private const string ISOLATOR_INSTALLDIR_REGKEY = "installDir";
		private const string ISOLATOR_REGKEY_X64 = @"SOFTWARE\Wow6432Node\TypeMock\TypeMock.NET";
		private const string ISOLATOR_REGKEY_X86 = @"SOFTWARE\TypeMock\TypeMock.NET";

		public static RegistryKey GetTypemockKey(bool writable)
		{
      // Returns null if neither key exists.
      return Registry.LocalMachine.OpenSubKey(ISOLATOR_REGKEY_X64, writable) ?? Registry.LocalMachine.OpenSubKey(ISOLATOR_REGKEY_X86, writable);
		}

        public static string GetInstallDir()
        {
            // Both the key and its installDir value must exist, or a NullReferenceException is
            // thrown.
            using (RegistryKey key = GetTypemockKey(false))
                return key.GetValue(ISOLATOR_INSTALLDIR_REGKEY).ToString();
        }
	}
}
