using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

namespace WatermarkDecoder {
    /// <summary>
    /// A small window shown while a process's memory is searched for the watermarks of one
    /// password; it closes itself when the search has ended. A watermark is the SHA-256 hash of
    /// the UTF-8 password (32 bytes), the message's length in bytes (4 bytes, little-endian) and
    /// the message in UTF-8.
    /// </summary>
    public class WatermarkReading : Form {
        private const int ChunkSize = 1 << 20;
        private readonly int procId;
        private readonly byte[] passwordHash;
        private readonly BackgroundWorker worker = new BackgroundWorker();

        public List<FoundWatermark> FoundWatermarks { get; private set; }

        /// <summary>
        /// Why reading failed, or null when it ended normally.
        /// </summary>
        public Exception Error { get; private set; }

        public WatermarkReading(string password, int procId) {
            // Opening a process that is not running throws.
            Process.GetProcessById(procId).Dispose();
            this.procId = procId;
            using (var sha = SHA256.Create()) {
                passwordHash = sha.ComputeHash(Encoding.UTF8.GetBytes(password));
            }
            FoundWatermarks = new List<FoundWatermark>();

            Text = "Watermark reader";
            StartPosition = FormStartPosition.Manual;
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ClientSize = new Size(260, 40);
            Controls.Add(new Label { Text = "Reading the memory of process " + procId + "...", Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
            worker.DoWork += (sender, e) => ReadMemory();
            worker.RunWorkerCompleted += (sender, e) => { Error = e.Error; Close(); };
            Shown += (sender, e) => worker.RunWorkerAsync();
        }

        private void ReadMemory() {
            string[] regions = File.ReadAllLines("/proc/" + procId + "/maps");
            using (var memory = new FileStream("/proc/" + procId + "/mem", FileMode.Open, FileAccess.Read)) {
                // Each line starts "start-end perms ...", the addresses in hex.
                foreach (var region in regions.Select(line => line.Split(' ')).Where(parts => parts[1][0] == 'r')) {
                    string[] range = region[0].Split('-');
                    try {
                        ReadRegion(memory, Convert.ToInt64(range[0], 16), Convert.ToInt64(range[1], 16));
                    } catch (IOException) {
                        // A region that cannot be read is passed over.
                    }
                }
            }
        }

        private void ReadRegion(FileStream memory, long start, long end) {
            // The chunks overlap by one hash less a byte, so a hash across two chunks is still
            // seen, and none is seen twice.
            for (long position = start; position < end; position += ChunkSize - (passwordHash.Length - 1)) {
                byte[] chunk = Read(memory, position, (int)Math.Min(ChunkSize, end - position));
                for (int i = Array.IndexOf(chunk, passwordHash[0]); i >= 0 && i + passwordHash.Length <= chunk.Length; i = Array.IndexOf(chunk, passwordHash[0], i + 1)) {
                    if (IsHashAt(chunk, i))
                        ReadMessage(memory, position + i + passwordHash.Length, end);
                }
                if (position + chunk.Length >= end)
                    break;
            }
        }

        private bool IsHashAt(byte[] chunk, int index) {
            for (int i = 0; i < passwordHash.Length; i++) {
                if (chunk[index + i] != passwordHash[i])
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Reads the length and message that follow a hash; one that runs past its region is
        /// skipped.
        /// </summary>
        private void ReadMessage(FileStream memory, long position, long end) {
            if (position + 4 > end)
                return;
            int length = BitConverter.ToInt32(Read(memory, position, 4), 0);
            if (length < 0 || position + 4 + length > end)
                return;
            string message = Encoding.UTF8.GetString(Read(memory, position + 4, length));

            var found = FoundWatermarks.FirstOrDefault(watermark => watermark.Message == message);
            if (found == null)
                FoundWatermarks.Add(found = new FoundWatermark { Message = message });
            found.Number++;
        }

        private static byte[] Read(FileStream memory, long position, int count) {
            var buffer = new byte[count];
            memory.Position = position;
            int read = 0;
            while (read < count) {
                int n = memory.Read(buffer, read, count - read);
                if (n == 0)
                    throw new IOException("The memory at " + (position + read).ToString("x") + " cannot be read.");
                read += n;
            }
            return buffer;
        }
    }
}
