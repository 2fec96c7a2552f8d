namespace TypeMock.Productivity.Common.ExtensionMethods.Common {
   using System.IO.IsolatedStorage;

   public static class IsolatedStorageFileExtensions {
      /// <summary>
      /// Reads the store's folder from a private framework field by reflection (.NET Framework's
      /// m_RootDir, or Mono's directory); throws NullReferenceException if neither is there.
      /// </summary>
      public static string GetPath(this IsolatedStorageFile isolatedStorageFile) {
         var rootField = typeof (IsolatedStorageFile).GetField("m_RootDir", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
         if (rootField == null) // Mono keeps the store's folder as a DirectoryInfo
            return ((System.IO.DirectoryInfo)typeof (IsolatedStorageFile).GetField("directory", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(isolatedStorageFile)).FullName;
         return (string)rootField.GetValue(isolatedStorageFile);
      }
   }
}
