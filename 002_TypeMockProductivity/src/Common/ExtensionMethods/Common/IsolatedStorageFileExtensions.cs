namespace TypeMock.Productivity.Common.ExtensionMethods.Common {
   using System.IO.IsolatedStorage;

   public static class IsolatedStorageFileExtensions {
      /// <summary>
      /// Reads a private framework field by reflection; throws NullReferenceException if the field
      /// is absent in the running runtime.
      /// </summary>
      public static string GetPath(this IsolatedStorageFile isolatedStorageFile) {
         var rootField = typeof (IsolatedStorageFile).GetField("m_RootDir", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
         var dirPath = (string)rootField.GetValue(isolatedStorageFile);
         return dirPath;
      }
   }
}
