// Stand-in for Microsoft Word (not rebuilt): the host's main window — the add-in's ribbon(s) on top, a File menu,
// and the active document's text in an editable text box whose edits and selection go to the Word stand-in's
// Document (ReplaceText) and Selection.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Office.Tools.Ribbon;
using Word = Microsoft.Office.Interop.Word;

namespace WordHost
{
    internal sealed class MainForm : Form
    {
        private const string AppTitle = "Word stand-in";

        private readonly Word.Application _word;
        private readonly TabControl _ribbon;
        private readonly TextBox _text;
        private readonly ToolTip _toolTip = new ToolTip();
        private Word.Document _bound;
        private bool _updatingView;   // the view is being set from the document
        private bool _editingFromView; // the document is being changed from the view

        public MainForm(Word.Application word)
        {
            _word = word;
            Text = AppTitle;
            ClientSize = new Size(960, 640);
            StartPosition = FormStartPosition.CenterScreen;

            _text = new TextBox
            {
                Multiline = true,
                AcceptsReturn = true,
                AcceptsTab = true,
                ScrollBars = ScrollBars.Vertical,
                WordWrap = true,
                HideSelection = false,
                Dock = DockStyle.Fill,
                Font = new Font(FontFamily.GenericSansSerif, 11f),
            };
            _text.TextChanged += OnViewTextChanged;
            _text.KeyUp += (s, e) => SyncSelection();
            _text.MouseUp += (s, e) => SyncSelection();
            // Entering the text box shows the document's selection (the add-in may have moved it).
            _text.Enter += (s, e) => BeginInvoke((Action)(() => { if (_bound != null) { _updatingView = true; try { ShowSelection(); } finally { _updatingView = false; } } }));

            _ribbon = new TabControl { Dock = DockStyle.Top, Height = 150, Visible = false };

            var menu = new MenuStrip { Dock = DockStyle.Top };
            var file = new ToolStripMenuItem("&File");
            file.DropDownItems.Add(new ToolStripMenuItem("&New", null, (s, e) => Guard(() => _word.Documents.Add())) { ShortcutKeys = Keys.Control | Keys.N });
            file.DropDownItems.Add(new ToolStripMenuItem("&Open…", null, (s, e) => Guard(OpenDocument)) { ShortcutKeys = Keys.Control | Keys.O });
            file.DropDownItems.Add(new ToolStripMenuItem("&Save", null, (s, e) => Guard(() => SaveDocument(ActiveDocument))) { ShortcutKeys = Keys.Control | Keys.S });
            file.DropDownItems.Add(new ToolStripMenuItem("Save &As…", null, (s, e) => Guard(() => SaveDocumentAs(ActiveDocument))));
            file.DropDownItems.Add(new ToolStripMenuItem("&Close", null, (s, e) => Guard(() => CloseDocument(ActiveDocument))));
            file.DropDownItems.Add(new ToolStripSeparator());
            file.DropDownItems.Add(new ToolStripMenuItem("E&xit", null, (s, e) => Close()));
            menu.Items.Add(file);
            MainMenuStrip = menu;

            // Docked controls: the last added is laid out first.
            Controls.Add(_text);
            Controls.Add(_ribbon);
            Controls.Add(menu);

            _word.DocumentChange += (s, e) => OnUiThread(() => Bind(ActiveDocument));
            Bind(ActiveDocument);
        }

        private Word.Document ActiveDocument => _word.Documents.Count > 0 ? _word.ActiveDocument : null;

        // ------------------------------------------------------------------ ribbon

        /// <summary>Shows each tab of the ribbons with its groups and their controls.</summary>
        public void ShowRibbons(IEnumerable<RibbonBase> ribbons)
        {
            foreach (RibbonBase ribbon in ribbons)
            {
                foreach (RibbonTab tab in ribbon.Tabs)
                {
                    var page = new TabPage(TabText(tab));
                    var strip = new FlowLayoutPanel
                    {
                        Dock = DockStyle.Fill,
                        FlowDirection = FlowDirection.LeftToRight,
                        WrapContents = false,
                        AutoScroll = true,
                    };
                    page.Controls.Add(strip);
                    FillTab(strip, tab);
                    tab.Changed += (s, e) => OnUiThread(() => { page.Text = TabText(tab); FillTab(strip, tab); });
                    _ribbon.TabPages.Add(page);
                }
            }
            _ribbon.Visible = _ribbon.TabPages.Count > 0;
        }

        private static string TabText(RibbonTab tab) => tab.Label ?? tab.Name ?? "Add-ins";

        /// <summary>Shows the tab's groups (again only when the list of groups changed).</summary>
        private void FillTab(FlowLayoutPanel strip, RibbonTab tab)
        {
            var groups = new List<RibbonGroup>(tab.Groups);
            if (strip.Tag is List<RibbonGroup> shown && shown.SequenceEqual(groups)) return;
            strip.Tag = groups;
            strip.SuspendLayout();
            DisposeChildren(strip);
            foreach (RibbonGroup group in groups)
            {
                var box = new GroupBox
                {
                    Text = group.Label ?? "",
                    AutoSize = true,
                    AutoSizeMode = AutoSizeMode.GrowAndShrink,
                    Padding = new Padding(4, 2, 4, 2),
                    Margin = new Padding(2),
                };
                var flow = new FlowLayoutPanel
                {
                    FlowDirection = FlowDirection.TopDown,
                    WrapContents = true,
                    AutoSize = true,
                    AutoSizeMode = AutoSizeMode.GrowAndShrink,
                    MaximumSize = new Size(0, 84),
                    Dock = DockStyle.Fill,
                };
                box.Controls.Add(flow);
                FillGroup(flow, group);
                EventHandler changed = (s, e) => OnUiThread(() => { box.Text = group.Label ?? ""; FillGroup(flow, group); });
                group.Changed += changed;
                box.Disposed += (s, e) => group.Changed -= changed;
                strip.Controls.Add(box);
            }
            strip.ResumeLayout();
        }

        /// <summary>Shows the group's controls (again only when the list of controls changed).</summary>
        private void FillGroup(FlowLayoutPanel flow, RibbonGroup group)
        {
            var items = new List<RibbonControl>(group.Items);
            if (flow.Tag is List<RibbonControl> shown && shown.SequenceEqual(items)) return;
            flow.Tag = items;
            flow.SuspendLayout();
            DisposeChildren(flow);
            foreach (RibbonControl control in items) flow.Controls.Add(CreateControl(control));
            flow.ResumeLayout();
        }

        private static void DisposeChildren(Control parent)
        {
            var children = new List<Control>();
            foreach (Control child in parent.Controls) children.Add(child);
            parent.Controls.Clear();
            foreach (Control child in children) child.Dispose();
        }

        private Control CreateControl(RibbonControl ribbonControl)
        {
            Control control;
            Func<string> text = () => ribbonControl.Label ?? "";
            switch (ribbonControl)
            {
                case RibbonButton button:
                    control = new Button { AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, Margin = new Padding(2) };
                    control.Click += (s, e) => { SyncSelection(); Guard(button.PerformClick); };
                    break;
                case RibbonGallery gallery:
                    control = new Button { AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, Margin = new Padding(2) };
                    text = () => (gallery.Label ?? "") + " \u25BE";
                    control.Click += (s, e) => { SyncSelection(); OpenGallery((Button)s, gallery); };
                    break;
                // Only buttons and galleries act on a click here; any other ribbon control, a
                // check box or combo box included, is drawn as a plain label that takes no input,
                // unlike Office, which draws and handles each kind of ribbon control.
                default: // RibbonLabel, and any other control shows its label
                    control = new Label { AutoSize = true, Margin = new Padding(4, 6, 4, 6) };
                    break;
            }
            control.Name = ribbonControl.Name;

            void Apply()
            {
                control.Text = text();
                control.Visible = ribbonControl.Visible;
                control.Enabled = ribbonControl.Enabled;
                _toolTip.SetToolTip(control, ribbonControl.ScreenTip);
            }
            Apply();
            EventHandler changed = (s, e) => OnUiThread(Apply);
            ribbonControl.Changed += changed;
            control.Disposed += (s, e) => ribbonControl.Changed -= changed;
            return control;
        }

        /// <summary>Opens a gallery: raises ItemsLoading, shows the items' labels; choosing one calls PerformClick(item).</summary>
        private void OpenGallery(Button button, RibbonGallery gallery)
        {
            Guard(gallery.PerformItemsLoading);
            var menu = new ContextMenuStrip();
            // Each gallery item appears as a text-only menu entry; item images are not drawn,
            // unlike an Office gallery, which can show them.
            foreach (RibbonDropDownItem item in new List<RibbonDropDownItem>(gallery.Items))
            {
                RibbonDropDownItem chosen = item;
                menu.Items.Add(new ToolStripMenuItem(item.Label ?? "", null, (s, e) => Guard(() => gallery.PerformClick(chosen))));
            }
            if (menu.Items.Count == 0) menu.Items.Add(new ToolStripMenuItem("(no items)") { Enabled = false });
            menu.Closed += (s, e) => BeginInvoke((Action)menu.Dispose);
            menu.Show(button, new Point(0, button.Height));
        }

        // ------------------------------------------------------------------ document view

        private void Bind(Word.Document document)
        {
            if (_bound != null) _bound.Changed -= OnDocumentChanged;
            _bound = document;
            if (_bound != null) _bound.Changed += OnDocumentChanged;
            _text.Enabled = _bound != null;
            RefreshView();
        }

        private void OnDocumentChanged(object sender, EventArgs e) => OnUiThread(() =>
        {
            if (_editingFromView) UpdateTitle();
            else RefreshView();
        });

        private void RefreshView()
        {
            UpdateTitle();
            _updatingView = true;
            try
            {
                if (_bound == null)
                {
                    _text.Text = "";
                    return;
                }
                string view = ToView(_bound.Text);
                if (_text.Text != view) _text.Text = view;
                ShowSelection();
            }
            finally
            {
                _updatingView = false;
            }
        }

        /// <summary>Puts the document's Selection into the text box.</summary>
        private void ShowSelection()
        {
            Word.Selection selection = _word.Selection;
            string docText = _bound.Text;
            int start = ViewPosition(docText, selection.Start);
            int end = ViewPosition(docText, selection.End);
            int max = _text.TextLength;
            start = Math.Min(start, max);
            end = Math.Min(end, max);
            if (_text.SelectionStart != start || _text.SelectionLength != end - start) _text.Select(start, end - start);
        }

        private void UpdateTitle()
        {
            Text = _bound == null ? AppTitle : _bound.Name + (_bound.ReadOnly ? " (Read-Only)" : "") + " - " + AppTitle;
        }

        /// <summary>Typing: the changed span (common prefix and suffix, the suffix not reaching before the caret) goes to
        /// Document.ReplaceText.</summary>
        private void OnViewTextChanged(object sender, EventArgs e)
        {
            if (_updatingView || _bound == null) return;
            string view = _text.Text;
            string newText = FromView(view);
            string oldText = _bound.Text.Substring(0, _bound.Text.Length - 1); // without the last paragraph mark
            int caret = DocPosition(view, _text.SelectionStart);

            int suffix = 0;
            int maxSuffix = Math.Min(oldText.Length, Math.Max(0, newText.Length - caret));
            while (suffix < maxSuffix && oldText[oldText.Length - 1 - suffix] == newText[newText.Length - 1 - suffix]) suffix++;
            int prefix = 0;
            int maxPrefix = Math.Min(oldText.Length, newText.Length) - suffix;
            while (prefix < maxPrefix && oldText[prefix] == newText[prefix]) prefix++;
            if (prefix == oldText.Length - suffix && prefix == newText.Length - suffix) return;

            _editingFromView = true;
            try
            {
                _bound.ReplaceText(prefix, oldText.Length - suffix, newText.Substring(prefix, newText.Length - suffix - prefix));
            }
            finally
            {
                _editingFromView = false;
            }
            SyncSelection();

            // A line end typed as "\n" is shown as the paragraph mark's "\r\n"; fields the edit removed are gone.
            if (_text.Text != ToView(_bound.Text))
            {
                int docCaret = DocPosition(view, _text.SelectionStart);
                _word.Selection.SetRange(docCaret, docCaret);
                RefreshView();
            }
        }

        /// <summary>The text box's selection becomes Application.Selection.</summary>
        private void SyncSelection()
        {
            if (_bound == null || _updatingView) return;
            string view = _text.Text;
            int start = DocPosition(view, _text.SelectionStart);
            int end = DocPosition(view, _text.SelectionStart + _text.SelectionLength);
            _word.Selection.SetRange(start, end);
        }

        /// <summary>Document text to view: without the last paragraph mark, "\r" shown as "\r\n".</summary>
        internal static string ToView(string docText)
        {
            string body = docText.EndsWith("\r", StringComparison.Ordinal) ? docText.Substring(0, docText.Length - 1) : docText;
            return body.Replace("\r", "\r\n");
        }

        /// <summary>View text to document text: "\r\n", and a lone "\n" or "\r", are a paragraph mark.</summary>
        internal static string FromView(string view)
        {
            var result = new System.Text.StringBuilder(view.Length);
            for (int i = 0; i < view.Length; i++)
            {
                char c = view[i];
                if (c == '\r' && i + 1 < view.Length && view[i + 1] == '\n') i++;
                result.Append(c == '\n' ? '\r' : c);
            }
            return result.ToString();
        }

        internal static int DocPosition(string view, int viewPosition)
        {
            int position = 0;
            for (int i = 0; i < viewPosition && i < view.Length; i++)
            {
                if (view[i] == '\r' && i + 1 < view.Length && view[i + 1] == '\n') i++;
                position++;
            }
            return position;
        }

        internal static int ViewPosition(string docText, int docPosition)
        {
            int position = 0;
            for (int i = 0; i < docPosition && i < docText.Length; i++) position += docText[i] == '\r' ? 2 : 1;
            return position;
        }

        // ------------------------------------------------------------------ File menu

        private void OpenDocument()
        {
            using (var dialog = new OpenFileDialog { Filter = "Word documents (*.docx)|*.docx|All files (*.*)|*.*", Title = "Open" })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK) _word.Documents.Open(dialog.FileName);
            }
        }

        /// <returns>false when the user cancelled.</returns>
        private bool SaveDocument(Word.Document document)
        {
            if (document == null) return true;
            if (document.Path.Length == 0) return SaveDocumentAs(document);
            document.Save();
            UpdateTitle();
            return true;
        }

        private bool SaveDocumentAs(Word.Document document)
        {
            if (document == null) return true;
            string name = Path.HasExtension(document.Name) ? document.Name : document.Name + ".docx";
            using (var dialog = new SaveFileDialog { Filter = "Word documents (*.docx)|*.docx", FileName = name, Title = "Save As", DefaultExt = "docx" })
            {
                if (document.Path.Length > 0) dialog.InitialDirectory = document.Path;
                if (dialog.ShowDialog(this) != DialogResult.OK) return false;
                document.SaveAs2(dialog.FileName);
            }
            UpdateTitle();
            return true;
        }

        /// <returns>false when the user cancelled.</returns>
        private bool CloseDocument(Word.Document document)
        {
            if (document == null) return true;
            if (!AskToSave(document)) return false;
            document.Close(0);
            return true;
        }

        /// <returns>false when the user cancelled.</returns>
        private bool AskToSave(Word.Document document)
        {
            if (document.Saved) return true;
            DialogResult answer = MessageBox.Show(this, "Do you want to save the changes to " + document.Name + "?", AppTitle,
                MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
            if (answer == DialogResult.Cancel) return false;
            if (answer == DialogResult.Yes)
            {
                try
                {
                    return SaveDocument(document);
                }
                catch (COMException e)
                {
                    HostErrors.Show("Save", e);
                    return false;
                }
            }
            return true;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            foreach (Word.Document document in _word.Documents)
            {
                if (!AskToSave(document))
                {
                    e.Cancel = true;
                    return;
                }
            }
            base.OnFormClosing(e);
        }

        // ------------------------------------------------------------------ helpers

        private void Guard(Action action) => HostErrors.Guard("Error", action);

        private void OnUiThread(Action action)
        {
            if (IsHandleCreated && InvokeRequired) BeginInvoke(action);
            else action();
        }
    }
}
