using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TypeMock.Productivity.Common;
using TypeMock.Productivity.Common.Model;
using TypeMock.Productivity.Intellifake.Interfaces;
using Typemock.Productivity.Contracts.Intellitest.Interfaces;

namespace TypeMock.Productivity.Intellifake.View
{
    /// <summary>
    /// Borderless list of suggestion titles shown inside the focused editor window; Enter or a
    /// double click picks one, Escape closes it.
    /// </summary>
    public class SuggestionForm : Form, ISuggestionView
    {
        private readonly ListBox suggestionList;
        private List<ISuggestionInfo> suggestions = new List<ISuggestionInfo>();
        private IntPtr parentWindowHandle;
        public event SuggestionSelectedHandler SuggestionSelected = delegate { };
        public event EventHandler EscapeKeyPressed = delegate { };

        public SuggestionForm()
        {
            suggestionList = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false, BackColor = SystemColors.Window };
            suggestionList.DoubleClick += (sender, e) => SelectCurrentSuggestion();
            suggestionList.KeyDown += OnListKeyDown;
            Controls.Add(suggestionList);
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            // Fixed size: the controller reads Height to place the list before filling it.
            ClientSize = new Size(220, 100);
        }

        public void ShowSuggestions(ScreenLocation location, IEnumerable<ISuggestionInfo> suggestions)
        {
            this.suggestions = suggestions.ToList();
            suggestionList.Items.Clear();
            suggestionList.Items.AddRange(this.suggestions.Select(s => s.SuggestionTitle).ToArray());
            suggestionList.SelectedIndex = 0;
            // Like the tooltip, the list becomes a child of the focused editor window, whose
            // coordinates the location is in.
            parentWindowHandle = UnmanagedWrapper.GetFocus();
            UnmanagedWrapper.SetParent(Handle, parentWindowHandle);
            Location = new Point(location.X, location.Y);
            Show();
            suggestionList.Focus();
        }

        private void OnListKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.Handled = true;
                SelectCurrentSuggestion();
            }
            else if (e.KeyCode == Keys.Escape)
            {
                e.Handled = true;
                Hide();
                EscapeKeyPressed(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Hides first, so focus is back in the editor when the suggestion is inserted.
        /// </summary>
        private void SelectCurrentSuggestion()
        {
            if (suggestionList.SelectedIndex < 0)
                return;
            ISuggestionInfo selected = suggestions[suggestionList.SelectedIndex];
            Hide();
            SuggestionSelected(this, new SuggestionSelectedEventArgs(selected));
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (!Visible)
            {
                UnmanagedWrapper.SetFocus(parentWindowHandle);
                UnmanagedWrapper.RedrawParentWindow(parentWindowHandle);
            }
        }
    }
}
