/*
 * Windows Forms window that rewrites pasted stack-trace text using a loaded map. A map file,
 * picked in the dialog or dropped on the form or text box, becomes a Project tree through
 * XmlReader. Each user edit of the text box looks up method references in that tree and replaces
 * them with full names. When the hits span several assemblies, one toggle per assembly decides
 * which assemblies contribute names. The txtSearchChangedUser flag separates user edits from the
 * form's own writes, so those writes only recolour the text.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace PribeVio.MapDecoder
{
    public class SearchForm : Form
    {
        /// <summary>
        /// Set by LoadMapFile; while it is null, txtSearch_TextChanged does nothing.
        /// </summary>
        private Project tree;
        private int chkItems;
        /// <summary>
        /// Full name to assembly name pairs, rebuilt by CheckBox_SetChange and read by
        /// SetTextColor.
        /// </summary>
        private TxtSearchMethods txtSearchMethods;
        /// <summary>
        /// False while toggles are being created, so the CheckedChanged they raise does not trigger
        /// a rebuild.
        /// </summary>
        private bool pushBtnAdded;
        private System.ComponentModel.IContainer components;
        private RichTextBox txtSearch;
        private OpenFileDialog fileDialog;
        private Button btnFilePick;
        private GroupBox groupBox2;
        private readonly XmlReader xmlReader = new XmlReader();
        private readonly Parser parser = new Parser();
        /// <summary>
        /// True when the next TextChanged comes from the user and needs a full decode; set false
        /// before the form writes the box, so that write only recolours.
        /// </summary>
        private bool txtSearchChangedUser = true;
        private List<CheckBox> listCheckBox = new List<CheckBox>();

        public SearchForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The user's undecoded input; every toggle change restarts replacement from it.
        /// </summary>
        private string OldText { get; set; }

        private string NewText { get; set; }

        private IDictionary<Method, string> FoundMethod { get; set; }

        private List<string> ListAssemblyName { get; set; }

        public event EventHandler itemChanged;

        private void SearchForm_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.All : DragDropEffects.None;
        }

        private void SearchForm_DragDrop(object sender, DragEventArgs e)
        {
            var files = (string[])e.Data.GetData(DataFormats.FileDrop, false);
            // More than one dropped file is rejected; with exactly one, Last() picks it.
            if (files.Length > 1)
            {
                MessageBox.Show("You can open only one file.");
                return;
            }

            string fileName = files.Last();
            LoadMapFile(fileName);
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes",
            Justification = "Wil improve error handling.")]
        private void LoadMapFile(string fn)
        {
            try
            {
                // If FillTree throws, this assignment never happens, so tree keeps the previously
                // loaded map and only the message appears.
                tree = xmlReader.FillTree(fn);
                SetCaption(fn);
            }
            catch
            {
                MessageBox.Show("Map loading error occurred. Please select correct map file.");
            }
        }

        private void btnFilePick_Click(object sender, EventArgs e)
        {
            ShowFileDialog();
        }

        private void ShowFileDialog()
        {
            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                LoadMapFile(fileDialog.FileNames.Last());
            }
        }

        private void SetCaption(string additionString)
        {
            Text = "Belbenia Stack-trace decoder";
            if (additionString != null)
            {
                Text += " - " + additionString;
            }
        }

        private void txtSearch_TextChanged(object sender, EventArgs e)
        {
            if (tree != null)
            {
                txtSearchSetChange();
            }
        }

        private void txtSearchSetChange()
        {
            if (txtSearchChangedUser)
            {
                // Each decode starts from a fresh copy of the user text and drops the previous
                // decode's toggles.
                OldText = txtSearch.Text;
                groupBox2.Controls.Clear();
                listCheckBox.Clear();
                txtSearch.SelectionColor = System.Drawing.Color.Black;
                groupBox2.Visible = false;
                if (tree == null)
                {
                    ShowFileDialog();
                }

                string changedText = GetDecodedText();

                if (changedText != null)
                {
                    // Assigning Text raises TextChanged again. The flag is still false, so that
                    // pass only recolours; it is set back to true after the write.
                    txtSearch.Text = changedText;
                }

                txtSearchChangedUser = true;
            }

            // Runs on both the user pass and the form's own write, so colouring is reapplied to
            // the decoded text.
            SetTextColor();
        }

        /// <summary>
        /// Colours only the first occurrence of each full name, using the colour of the toggle
        /// whose text equals the recorded assembly; the last such toggle wins, and the default
        /// Color is used when none matches.
        /// </summary>
        private void SetTextColor()
        {
            if (txtSearchMethods.MethodName != null)
            {
                foreach (var element in txtSearchMethods.MethodName)
                {
                    int startIndex = txtSearch.Text.IndexOf(element.Key);
                    if (startIndex != -1)
                    {
                        System.Drawing.Color assemblyNameColor = new System.Drawing.Color();
                        foreach (var cb in listCheckBox)
                        {
                            if (element.Value == cb.Text)
                            {
                                assemblyNameColor = cb.ForeColor;
                            }
                        }

                        txtSearch.SelectionStart = startIndex;
                        txtSearch.SelectionLength = element.Key.Length;
                        txtSearch.SelectionColor = assemblyNameColor;
                    }
                }
            }
        }

        private void fileDialog_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        /// <summary>
        /// Returns the rewritten text, or null when nothing changed so the caller skips the write.
        /// Hits in two assemblies, e.g. AsmA and AsmB, take the toggle path; hits in one assembly
        /// are replaced directly.
        /// </summary>
        private string GetDecodedText()
        {
            FoundMethod = tree.SearchAllMethodsByName(OldText);
            ListAssemblyName = new List<string>();
            foreach (var element in FoundMethod)
            {
                var assemblyName = element.Key.NodeLink.AssemblyName;
                if (!ListAssemblyName.Contains(assemblyName))
                {
                    ListAssemblyName.Add(assemblyName);
                }
            }

            if (ListAssemblyName.Count > 1)
            {
                groupBox2.Visible = true;

                int deltaWidth = 0;
                pushBtnAdded = false;
                foreach (var element in ListAssemblyName)
                {
                    listCheckBox.Add(PushButtonAdd(element, deltaWidth));
                    deltaWidth += 120;
                }

                pushBtnAdded = true;

                NewText = CheckBox_SetChange();
            }
            else
            {
                NewText = OldText;
                foreach (var element in FoundMethod)
                {
                    // Each matched text is replaced everywhere it occurs by the mapped full name.
                    NewText = NewText.Replace(element.Value, element.Key.NodeLink.FullName);
                }
            }

            txtSearchChangedUser = false;

            return NewText == OldText ? null : NewText;
        }

        private CheckBox PushButtonAdd(string assemblyName, int deltaWidth)
        {
            CheckBox checkBox = new CheckBox
            {
                Appearance = Appearance.Button,
                AutoSize = true,
                Location = new Point(20 + deltaWidth, 19)
            };
            checkBox.CheckedChanged += this.checkBox_CheckedChanged;
            checkBox.ForeColor = Color.GetRandomColor();
            // The handler is already attached, so this assignment raises CheckedChanged;
            // pushBtnAdded is still false, which makes it return early.
            checkBox.CheckState = CheckState.Checked;
            checkBox.Text = assemblyName;
            checkBox.UseVisualStyleBackColor = true;
            groupBox2.Controls.Add(checkBox);
            return checkBox;
        }

        private void checkBox_CheckedChanged(object sender, EventArgs e)
        {
            if (!pushBtnAdded)
            {
                return;
            }

            var changedText = CheckBox_SetChange();
            // No checked assembly produced a replacement, so the box falls back to the user's
            // original text.
            if (changedText.Length == 0)
            {
                changedText = OldText;
            }

            txtSearch.Text = changedText;
            // Restored after the write, whose TextChanged pass only recoloured because
            // CheckBox_SetChange had set the flag false.
            txtSearchChangedUser = true;
        }

        private string CheckBox_SetChange()
        {
            txtSearchMethods = new TxtSearchMethods { MethodName = new Dictionary<string, string>() };
            txtSearchChangedUser = false;
            NewText = OldText;
            // Writing OldText with the flag false raises TextChanged, which only recolours using
            // the just-emptied txtSearchMethods.
            txtSearch.Text = OldText;

            var foundMethods = new List<Method>();
            // Parallel lists: position i of foundTexts is the matched text of method i, which
            // GetEqualMethodsName relies on when indexing replace.
            var foundTexts = new List<string>();
            foreach (var element in FoundMethod)
            {
                foundMethods.Add(element.Key);
                foundTexts.Add(element.Value);
            }

            string textOut = "";

            GetEqualMethodsName(foundMethods, foundTexts, true, NewText, ref textOut);

            return textOut;
        }

        /// <summary>
        /// For each method whose assembly toggle is checked, builds its full name; if a later
        /// method has the same name-and-parameters signature, a non-replacing recursive call
        /// supplies that one's full name, appended after ", ". E.g. if a.b(x) maps to N1.C.M in
        /// checked AsmA and to N2.D.M in checked AsmB, its matched text becomes "N1.C.M, N2.D.M".
        /// With flagReplace true, each result replaces its matched text, and textOut accumulates
        /// the rewritten text.
        /// </summary>
        private string GetEqualMethodsName(
            List<Method> foundMethod, List<string> replace, bool flagReplace, string text, ref string textOut)
        {
            string comma = ", ";
            string outText = "";
            foreach (var method in foundMethod)
            {
                foreach (var checkBox in listCheckBox)
                {
                    var textOther = "";
                    if (method.NodeLink.AssemblyName == checkBox.Text && checkBox.Checked)
                    {
                        outText = method.NodeLink.FullName;
                        if (!txtSearchMethods.MethodName.ContainsKey(outText))
                        {
                            txtSearchMethods.MethodName.Add(outText, method.NodeLink.AssemblyName);
                        }

                        // The recursive call gets a one-element list, so its own look-ahead range
                        // is empty and at most one later duplicate is appended per method.
                        var startIndex = foundMethod.IndexOf(method) + 1;
                        var length = foundMethod.Count - startIndex;
                        var newFoundMethod = foundMethod.GetRange(startIndex, length);
                        var newReplace = replace.GetRange(startIndex, length);

                        var newMethods = new List<string>();
                        foreach (var element in newFoundMethod)
                        {
                            newMethods.Add(string.Format("{0}({1})", element.Name, string.Join(", ", element.Parameters)));
                        }

                        int index = newMethods.IndexOf(string.Format("{0}({1})", method.Name, string.Join(", ", method.Parameters)));

                        if (index != -1)
                        {
                            newFoundMethod = newFoundMethod.GetRange(index, 1);
                            newReplace = newReplace.GetRange(index, 1);

                            textOther = GetEqualMethodsName(newFoundMethod, newReplace, false, text, ref textOut);
                            if (textOther.Length > 0)
                            {
                                outText += comma + textOther;
                            }
                        }
                    }
                }

                if (flagReplace)
                {
                    if (outText.Length > 0)
                    {
                        // IndexOf maps the method back to its matched text in the parallel replace
                        // list.
                        var index = foundMethod.IndexOf(method);
                        text = text.Replace(replace[index], outText);
                        textOut = text;
                        outText = "";
                    }
                }
            }

            // In the recursive call this is the single method's full name, or empty when its
            // assembly is unchecked.
            return outText;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the text box, the hidden assembly group box, the map dialog and the open
        /// button; the form and the text box route file drops to the same handlers.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(SearchForm));
            txtSearch = new RichTextBox();
            groupBox2 = new GroupBox();
            fileDialog = new OpenFileDialog();
            btnFilePick = new Button();
            SuspendLayout();

            txtSearch.AllowDrop = true;
            txtSearch.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            txtSearch.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Regular, GraphicsUnit.Point, (byte)204);
            txtSearch.Location = new Point(12, 43);
            txtSearch.Name = "txtSearch";
            txtSearch.Size = new Size(932, 356);
            txtSearch.TabIndex = 4;
            txtSearch.Text = "";
            txtSearch.DragDrop += SearchForm_DragDrop;
            txtSearch.DragEnter += SearchForm_DragEnter;
            txtSearch.TextChanged += txtSearch_TextChanged;

            groupBox2.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            groupBox2.Location = new Point(12, 405);
            groupBox2.Name = "groupBox2";
            groupBox2.Size = new Size(932, 51);
            groupBox2.TabIndex = 7;
            groupBox2.TabStop = false;
            groupBox2.Text = "Available assemblies";
            groupBox2.Visible = false;

            fileDialog.DefaultExt = "0";
            fileDialog.Filter = "Pribevio obfuscation map (*.xml)|*.xml";
            fileDialog.FileOk += fileDialog_FileOk;

            btnFilePick.Location = new Point(12, 12);
            btnFilePick.Name = "btnFilePick";
            btnFilePick.Size = new Size(214, 25);
            btnFilePick.TabIndex = 9;
            btnFilePick.Text = "Open obfuscation map";
            btnFilePick.UseVisualStyleBackColor = true;
            btnFilePick.Click += btnFilePick_Click;

            AllowDrop = true;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(956, 468);
            Controls.Add(groupBox2);
            Controls.Add(btnFilePick);
            Controls.Add(txtSearch);
            Icon = (Icon)resources.GetObject("$this.Icon");
            Name = "SearchForm";
            Text = "PribeVio Stack Trace Decoder";
            DragDrop += SearchForm_DragDrop;
            DragEnter += SearchForm_DragEnter;
            ResumeLayout(false);
        }
    }
}
