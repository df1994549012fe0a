using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace WatermarkDecoder {
    public partial class DecoderForm : Form {
        public DecoderForm() {
            InitializeComponent();
        }

        private void DecoderForm_Load(object sender, EventArgs e) {
            // Replaces the designer's 800 ms interval with 10 seconds.
            timerProcessRefresh.Interval = 10000;
            timerProcessRefresh.Start();
            // Fill the list at once instead of waiting for the first tick.
            timerProcessRefresh_Tick(sender, e);
            textPassword.Text = Program.InitialPassword;
        }

        /// <summary>
        /// MainModule throws for processes this tool cannot open; those get "&lt;undefined&gt;",
        /// which stays stable between refreshes.
        /// </summary>
        private string ProcessPath(Process process) {
            try {
                return process.MainModule.FileName ?? "";
            } catch {
                return "<undefined>";
            }
        }

        /// <summary>
        /// Under Mono the name is read only when asked for, and that throws once the process has
        /// ended; such a process is left out of this refresh.
        /// </summary>
        private bool HasName(Process process) {
            try {
                return process.ProcessName != null;
            } catch (InvalidOperationException) {
                return false;
            }
        }

        private void timerProcessRefresh_Tick(object sender, EventArgs e) {
            // Snapshot the rows before adding, so rows added in this pass are never tested for
            // removal.
            ListViewItem[] prevProcesses = listProcesses.Items.Cast<ListViewItem>().ToArray();
            Process[] currentProcesses = Process.GetProcesses().Where(HasName).ToArray();

            Dictionary<Process, string> currentCache = new Dictionary<Process, string>();

            foreach(var proc in currentProcesses) {
                string procName = proc.ProcessName;
                string procPID = proc.Id.ToString();
                // The path is cached per Process object so the removal pass compares the same text
                // without reading MainModule a second time.
                string procPath = currentCache[proc] = ProcessPath(proc);
                ListViewItem item = new ListViewItem(new[]{ procName, procPID, procPath });

                bool found = false;
                foreach (var prev in prevProcesses) {
                    // A row counts as unchanged only if name, PID and path all match, so it stays
                    // in place and keeps its selection.
                    if (prev.SubItems[0].Text == procName && prev.SubItems[1].Text == procPID && prev.SubItems[2].Text == procPath) {
                        found = true;
                        break;
                    }
                }

                if(!found)
                    listProcesses.Items.Add(item);
            }

            foreach (var prev in prevProcesses) {
                bool found = false;
                foreach (var current in currentProcesses) {
                    var procName = current.ProcessName;
                    var procPID = current.Id.ToString();
                    var procPath = currentCache[current];
                    if (prev.SubItems[0].Text == procName && prev.SubItems[1].Text == procPID && prev.SubItems[2].Text == procPath) {
                        found = true;
                        break;
                    }
                }

                if (!found)
                    listProcesses.Items.Remove(prev);
            }

            foreach (var proc in currentProcesses)
                proc.Dispose();
        }

        private void btnStartProcess_Click(object sender, EventArgs e) {
            var dialog = new OpenFileDialog();
            dialog.Filter = @"*.exe|*";
            dialog.Multiselect = false;
            if (!string.IsNullOrEmpty(Program.InitialDirectory)) {
                dialog.InitialDirectory = Program.InitialDirectory;
            }
            if (dialog.ShowDialog() == DialogResult.OK) {
                Process.Start(dialog.FileName)?.Dispose();
            }
            dialog.Dispose();
        }

        private void btnAttachProcess_Click(object sender, EventArgs e) {
            if (listProcesses.SelectedItems.Count == 0)
                return;

            if (textPassword.Text == "") {
                MessageBox.Show(@"Password is not set" , @"Information", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            int procId;
            // The PID is parsed back from the row's text; if parsing fails, nothing happens.
            if (int.TryParse(listProcesses.SelectedItems[0].SubItems[1].Text, out procId)) {
                try {
                    listWatermarks.Items.Clear();

                    using (var reading = new WatermarkReading(textPassword.Text, procId)) {
                        reading.Left = reading.Top = 0;
                        // ShowDialog blocks until reading ends, so FoundWatermarks is complete below.
                        reading.ShowDialog();
                        if (reading.Error != null)
                            throw reading.Error;
                        foreach(var wk in reading.FoundWatermarks) {
                            listWatermarks.Items.Add(new ListViewItem(new[] { wk.Number.ToString(), wk.Message }));
                        }
                    }
                }
                catch (Exception exc) {
                    MessageBox.Show("[Error]: " + exc.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        private void textPassword_TextChanged(object sender, EventArgs e) {
            if(textPassword.Text == "")
                textPassword.BackColor = SystemColors.Info;
            else
                textPassword.BackColor = SystemColors.Window;
        }
    }
}
