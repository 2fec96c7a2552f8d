/*
 * Wraps the host IDE's automation object behind IIDEServices as one shared instance. Creation
 * fetches the text manager COM service, which CurrentTextView and CodeWindowLineHeight then use.
 * It also builds a CodeStateFactory for caret-based code state. The remaining members read or act
 * through the DTE2 object: solution folder, active window height, editor font, project references
 * and command execution.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using TypeMock.AddIn.Common;
using Typemock.Productivity.Contracts.Intellitest.Interfaces;
using TypeMock.Productivity.Common.Interfaces;
using TypeMock.Productivity.Common.ExtensionMethods.DTE;
using VSLangProj;
using VSLangProj80;
using IServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

namespace TypeMock.Productivity.Common.Model {
   public class IDEServices : IIDEServices {
      private const string FONTSANDCOLORS_PROPERTY_NAME = "FontsAndColors";
      private const string TEXTEDITOR_PAGE = "TextEditor";
      private const string FONTFAMILY_ITEM_NAME = "FontFamily";
      private const string FONTSIZE_ITEM_NAME = "FontSize";
      private static IDEServices instance = null;
      private readonly DTE2 applicationObject;
      private static readonly object sync = new object();
      /// <summary>
      /// Static, so the text manager set by the constructor is shared across the whole process.
      /// </summary>
      private static IVsTextManager textManager;
      private CodeStateFactory codeStateFactory;

      /// <summary>
      /// The DTE2 object is cast to the OLE service provider and asked for the SVsTextManager
      /// service through the IVsTextManager interface. The returned IUnknown pointer becomes a
      /// managed object through Marshal.GetObjectForIUnknown.
      /// </summary>
      private IDEServices(DTE2 applicationObject) {
         this.applicationObject = applicationObject;
         var serviceProvider = (IServiceProvider) applicationObject;
         Guid guid = typeof (SVsTextManager).GUID;
         Guid riid = typeof (IVsTextManager).GUID;
         IntPtr value;

         serviceProvider.QueryService(ref guid, ref riid, out value);
         textManager = (IVsTextManager) Marshal.GetObjectForIUnknown(value);
         codeStateFactory = new CodeStateFactory(applicationObject);
      }

      /// <summary>
      /// Double-checked lock: only the first call creates the instance, and later calls return it
      /// while ignoring their argument.
      /// </summary>
      public static IDEServices GetInstance(DTE2 applicationObject) {
         if (instance == null) {
            lock (sync) {
               if (instance == null) {
                  instance = new IDEServices(applicationObject);
               }
            }
         }

         return instance;
      }

      public IVsTextView CurrentTextView {
         get {
            IVsTextView textView;
            // The returned status code is not read; the out view is returned as the text manager
            // left it.
            textManager.GetActiveView(1, null, out textView);
            return textView;
         }
      }

      public int CodeWindowLineHeight {
         get {
            int lineHeight;
            // Asks whichever view is active at this moment, fetched anew on every get.
            CurrentTextView.GetLineHeight(out lineHeight);
            return lineHeight;
         }
      }

      public string ActiveSolutionFolder {
         get { return Path.GetDirectoryName(applicationObject.Solution.FileName); }
      }

      public string GetShortcutKey(string commandName) {
         return AddinButtonRegistry.GetCommandShortcut(commandName);
      }

      public ICodeState GetCodeStateForCaretLocation() {
         return codeStateFactory.CreateForCaretLocation();
      }

      /// <summary>
      /// Finds the project holding the active document; the cast to VSProject2 throws
      /// InvalidCastException for a project whose Object is not one.
      /// </summary>
      public void AddReference(IAssemblyReference assemblyReference) {
         var activeProject = applicationObject.ActiveDocument.ProjectItem.ContainingProject;
         var vsProject = (VSProject2) activeProject.Object;

         // Existing references are matched by assembly file name, so adding the same assembly
         // again is skipped; a new reference is added by full path.
         if (vsProject.ContainsReference(assemblyReference.AssemblyFileName)) return;

         var addedReference = vsProject.References.Add(assemblyReference.AssemblyPath);
         addedReference.CopyLocal = assemblyReference.CopyLocal;
      }

      /// <summary>
      /// Returns the height of the IDE's active window, not of the display.
      /// </summary>
      public int GetScreenHeight() {
         return applicationObject.ActiveWindow.Height;
      }

      public Font GetTextEditorFont() {
         var fontsAndColors = applicationObject.Properties[FONTSANDCOLORS_PROPERTY_NAME, TEXTEDITOR_PAGE];
         var fontFamily = fontsAndColors.Item(FONTFAMILY_ITEM_NAME).Value.ToString();
         // The size is unboxed as short, so the stored value must be exactly a short; it then
         // widens to the float size that Font takes.
         var fontSize = (short) fontsAndColors.Item(FONTSIZE_ITEM_NAME).Value;
         return new Font(fontFamily, fontSize);
      }

      public void ExecuteCommand(string commandName, string commandArgs) {
         applicationObject.ExecuteCommand(commandName, commandArgs);
      }
   }
}
