/*
 * Turns messages of the window it is attached to into three events. A key release or mouse button
 * press raises EscapeClicked when the key code is Escape, and InputDetected otherwise. A mouse
 * wheel message raises MouseScrolled.
 */
namespace TypeMock.Productivity.Events
{
   using System;
   using System.Windows.Forms;

   /// <summary>Enables the tool-tip UI to be closed when there's keyboard/mouse action outside the tt</summary>
   class KeyboardMouseWatcher : NativeWindow
   {
      public event EventHandler InputDetected;
      public event EventHandler EscapeClicked;
      public event EventHandler MouseScrolled;

      /// <summary>
      /// The message is classified first but passed to base.WndProc before any event is raised, so
      /// the window handles it normally and handlers react afterwards. Other messages pass through
      /// unchanged.
      /// </summary>
      protected override void WndProc(ref Message message)
      {
         bool isKeyOrMouseAction = false;
         bool isMouseScrolled = false;
         switch (message.Msg)
         {
             case WindowMessageConstants.WM_KEYUP:
             case WindowMessageConstants.WM_LBUTTONDOWN:
             case WindowMessageConstants.WM_MBUTTONDOWN:
             case WindowMessageConstants.WM_RBUTTONDOWN:
             case WindowMessageConstants.WM_XBUTTONDOWN:
               isKeyOrMouseAction = true;
               break;
            case WindowMessageConstants.WM_MOUSEWHEEL:
               isMouseScrolled = true;
               break;
         }
         base.WndProc(ref message);
         if (isKeyOrMouseAction)
         {
            HandleKeyOrMouseAction(message);
         }
         else if (isMouseScrolled)
         {
            HandleMouseScroll();
         }
      }

      private void HandleMouseScroll()
      {
         MouseScrolled(this, EventArgs.Empty);
      }

      private void HandleKeyOrMouseAction(Message message)
      {
         // Escape is detected from WParam, which for a key message carries the virtual-key code
         // compared with VK_ESCAPE.
         if (IsEscapeClicked(message.WParam))
         {
            EscapeClicked(this, EventArgs.Empty);
         }
         else
         {
            // InputDetected is raised only when it has subscribers.
            if (InputDetected != null)
            {
               InputDetected(this, EventArgs.Empty);
            }
         }
      }

      private static bool IsEscapeClicked(IntPtr wParam)
      {
         return (Int32)wParam == KeyboardKeyConstants.VK_ESCAPE;
      }
   }
}
