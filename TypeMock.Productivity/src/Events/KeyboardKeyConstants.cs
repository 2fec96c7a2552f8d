namespace TypeMock.Productivity.Events
{
    using System;

    /// <summary>
    /// Win32 virtual-key codes compared against message WParam values.
    /// </summary>
    public class KeyboardKeyConstants
    {
        public const Int32 VK_ESCAPE = 0x1B;     // ESC key  
        public const Int32 VK_BACK = 0x08;     // BACKSPACE key  
        public const Int32 VK_LEFT = 0x25;    // LEFT ARROW key  
        public const Int32 VK_RIGHT = 0x27;    // RIGHT ARROW key  
        public const Int32 VK_UP = 0x26;     // UP ARROW key  
        public const Int32 VK_DOWN = 0x28;     // DOWN ARROW key  
        public const Int32 VK_END = 0x23;     // END key  
        public const Int32 VK_HOME = 0x24;     // HOME key  
        public const Int32 VK_PRIOR = 0x21;    // PAGE UP key  
        public const Int32 VK_NEXT = 0x22;    // PAGE DOWN key  
        public const Int32 VK_CONTROL = 0x11;     // CTRL key  
        public const Int32 VK_DELETE = 0x2E;    // DELETE key  
        /// <summary>
        /// Bit 29 of a key message's lParam, set while ALT is held.
        /// </summary>
        public const Int32 KF_ALTDOWN = 0x20000000;
    }
}
