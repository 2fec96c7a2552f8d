/*
 * Shows a small borderless window that offers a caption and a shortcut key beside an icon, laid
 * over whichever window currently has focus. ShowAtLocation fills in the labels, moves the window,
 * makes it a child of the focused window and shows it without activating it, then gives focus
 * back. A click on the icon, the panel or either label sends focus back to that same window and
 * raises ToolTipActivated. When the window is hidden, the parent is told to redraw. IDisplayItem
 * reaches the form's visibility, height and Hide through explicit members.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TypeMock.Productivity.Common;
using TypeMock.Productivity.Common.Model;
using TypeMock.Productivity.Intellifake.Interfaces;

namespace TypeMock.Productivity.Intellifake.View
{
    public partial class ToolTipForm : Form, IToolTipDisplay, IDisplayItem
    {
        private string shortcutText;
        /// <summary>
        /// Set on each ShowAtLocation call; the click handlers and the hide path both rely on it.
        /// </summary>
        private IntPtr parentWindowHandle;
        /// <summary>
        /// Starting with an empty delegate means the event can be raised without a null check.
        /// </summary>
        public event ToolTipClickedHandler ToolTipActivated = delegate { };

        internal string ShortcutText
        {
            get { return shortcutText; }
        }

        public ToolTipForm()
        {
            InitializeComponent();

            isolatorPicture.Image = CommandBar.IsolatorIcon.ToBitmap();
            isolatorPicture.SizeMode = PictureBoxSizeMode.CenterImage;
            // Showing and then hiding the form creates its window handle, so Handle is valid for
            // SetParent and ShowWindow before the first real display.
            Show();
            Hide();

        }

        public void SetScreenLocation(ScreenLocation value)
        {
            Location = new Point(value.X, value.Y);
            Refresh();
        }

        public void ShowAtLocation(ScreenLocation location, string caption, string shortcutKey)
        {
            SetTipLabelAccordingToShortcut(caption, shortcutKey);
            SetScreenLocation(location);
            // The focused window is captured before reparenting, so the tooltip becomes its child
            // and SetFocus can return focus to it afterwards.
            parentWindowHandle = UnmanagedWrapper.GetFocus();
            UnmanagedWrapper.SetParent(Handle, parentWindowHandle);
            // SW_SHOWNOACTIVATE shows the window without taking activation from the editor; a
            // window that is already visible is only moved and relabelled.
            if (!Visible)
            {
                UnmanagedWrapper.ShowWindow(Handle, (int)ShowWindowCommand.SW_SHOWNOACTIVATE);
            }
            UnmanagedWrapper.SetFocus(parentWindowHandle);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            foreach (Control control in Controls)
            {
                control.Refresh();
            }
        }


        #region Screen location and caption functions

        internal void SetTipLabelAccordingToShortcut(string caption, string key)
        {
            // A null key becomes an empty string, so ShortcutText is never null once a caption has
            // been set.
            if (!string.IsNullOrEmpty(key))
            {
                shortcutText = key;
            }
            else
            {
                shortcutText = string.Empty;
            }
            SetFormLabelsText(caption, shortcutText);
        }

        private void SetFormLabelsText(string caption, string shortcut)
        {
            label_ShortcutPrefix.Text = caption;
            label_ShortcutKey.Text = shortcut;
        }

        #endregion

        private void OnTooltipClicked(object sender, MouseEventArgs e)
        {
            UserClickOnToolTip(e);
        }

        private void UserClickOnToolTip(MouseEventArgs mouseEventArgs)
        {
            // Focus goes back to the parent before the event is raised, so handlers see the parent
            // window focused.
            SetBackFocusToParentSoSuggestionFormWillGetCorrectParent();
            ToolTipActivated(this, mouseEventArgs);
        }

        private void SetBackFocusToParentSoSuggestionFormWillGetCorrectParent()
        {
            UnmanagedWrapper.SetFocus(parentWindowHandle);
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (!Visible)
            {
                // Repainting the parent clears the area the tooltip covered.
                UnmanagedWrapper.RedrawParentWindow(parentWindowHandle);
            }
        }

        #region Click Handlers

        private void label_ShortcutPrefix_Click(object sender, EventArgs e)
        {
            // A Click that did not come with MouseEventArgs passes null on to the handlers.
            UserClickOnToolTip(e as MouseEventArgs);
        }

        private void label_ShortcutKey_Click(object sender, EventArgs e)
        {
            UserClickOnToolTip(e as MouseEventArgs);
        }

        private void label_ShortcutKey_SizeChanged(object sender, EventArgs e)
        {
            // Keeps the key label flush with the panel's right edge; with the panel at 176 and the
            // label at 33, the label's X becomes 143.
            int locationX = textPanel.Width - label_ShortcutKey.Width;
            label_ShortcutKey.Location = new Point(locationX, label_ShortcutKey.Location.Y);
        }

        #endregion
        bool IDisplayItem.Visible
        {
            get
            {
                return Visible;
            }
        }

        int IDisplayItem.Height
        {
            get
            {
                return Height;
            }
        }

        void IDisplayItem.Hide()
        {
            Hide();
        }
    }
}
