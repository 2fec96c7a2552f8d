namespace TypeMock.Productivity.Common.ExtensionMethods.Common {
   using System.IO.IsolatedStorage;

   public static class IsolatedStorageFileExtensions {
      /// <summary>
      /// Reads a private framework field by reflection; throws NullReferenceException if the field
      /// is absent in the running runtime.
      /// </summary>
      public static string GetPath(this IsolatedStorageFile isolatedStorageFile) {
         var rootField = typeof (IsolatedStorageFile).GetField("m_RootDir", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
         if (rootField == null) // Mono keeps the store's folder as a DirectoryInfo
            return ((System.IO.DirectoryInfo)typeof (IsolatedStorageFile).GetField("directory", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(isolatedStorageFile)).FullName;
         var dirPath = (string)rootField.GetValue(isolatedStorageFile);
         return dirPath;
      }
   }
}
