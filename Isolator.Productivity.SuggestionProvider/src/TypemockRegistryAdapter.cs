/*
 * Finds the Isolator install directory by reading the "installDir" value from a LocalMachine
 * registry key.
 */
using Microsoft.Win32;

namespace Isolator.Productivity.SuggestionProvider
{
    public class TypemockRegistryAdapter
    {
        private const string ISOLATOR_INSTALLDIR_REGKEY = "installDir";
        private const string ISOLATOR_REGKEY_X64 = @"SOFTWARE\Wow6432Node\TypeMock\TypeMock.NET";
        private const string ISOLATOR_REGKEY_X86 = @"SOFTWARE\TypeMock\TypeMock.NET";

        public static string GetInstallDir()
        {
            // Opens the key read-only, and the using disposes it once the value is read.
            using (RegistryKey key = GetTypemockKey(false))
                return key.GetValue(ISOLATOR_INSTALLDIR_REGKEY).ToString();
        }

        private static RegistryKey GetTypemockKey(bool writable)
        {
            // Tries the Wow6432Node path first, then the plain SOFTWARE path. Returns null if
            // neither key exists.
            RegistryKey regKey = Registry.LocalMachine.OpenSubKey(ISOLATOR_REGKEY_X64, writable);
            if (regKey == null)
            {
                regKey = Registry.LocalMachine.OpenSubKey(ISOLATOR_REGKEY_X86, writable);
            }
            return regKey;
        }

    }  
}
