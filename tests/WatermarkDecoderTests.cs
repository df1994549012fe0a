using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using WatermarkDecoder;
using Xunit;

namespace Decoders.Tests
{
    public class WatermarkDecoderTests : IDisposable
    {
        /// <summary>
        /// Trimmed so Path.GetFileName yields the folder's own name, which the start test expects
        /// as the shown value.
        /// </summary>
        private static readonly string Folder = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
        private readonly List<Process> started = new List<Process>();
        private DecoderForm form;

        public void Dispose()
        {
            form?.Dispose();
            // These Program fields are static, so values left set would carry into the next test's
            // form.
            SetArgument("InitialPassword", null);
            SetArgument("InitialDirectory", null);
            foreach (var process in started.Where(p => !p.HasExited))
            {
                End(process);
            }
        }

        /// <summary>
        /// Ends the process and waits until it is gone from the process list, so that no later
        /// refresh sees it half-ended.
        /// </summary>
        private static void End(Process process)
        {
            process.Kill();
            process.WaitForExit();
            // Polls up to about five seconds (50 × 100 ms) and then returns regardless.
            for (int i = 0; i < 50 && Directory.Exists("/proc/" + process.Id); i++)
            {
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Sets what Program.Main takes from the command line.
        /// </summary>
        private static void SetArgument(string name, string value)
        {
            typeof(DecoderForm).Assembly.GetType("WatermarkDecoder.Program").GetField(name).SetValue(null, value);
        }

        private Process StartWatermarked(params string[] arguments)
        {
            // Each argument is wrapped in quotes so texts with spaces stay one argument.
            var info = new ProcessStartInfo("mono")
            {
                Arguments = string.Join(" ", new[] { Path.Combine(Folder, "WatermarkedProgram.exe") }.Concat(arguments).Select(a => "\"" + a + "\"")),
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            var process = Process.Start(info);
            started.Add(process);
            // Blocks until the helper reports ready, so the form never lists or reads it
            // half-started.
            Assert.Equal("Watermarked program ready, PID " + process.Id, process.StandardOutput.ReadLine());
            return process;
        }

        private void ShowForm()
        {
            form = new DecoderForm();
            form.Show();
        }

        private ListView Processes => Forms.Get<ListView>(form, "listProcesses");

        /// <summary>
        /// The second column holds the PID; null when no row has it.
        /// </summary>
        private ListViewItem Row(int pid) => Processes.Items.Cast<ListViewItem>().SingleOrDefault(row => row.SubItems[1].Text == pid.ToString());

        private string[][] Read(int pid, string password)
        {
            Row(pid).Selected = true;
            Forms.Get<TextBox>(form, "textPassword").Text = password;
            Forms.Call(form, "btnAttachProcess_Click", form, EventArgs.Empty);
            return Forms.Get<ListView>(form, "listWatermarks").Items.Cast<ListViewItem>()
                .Select(row => new[] { row.SubItems[0].Text, row.SubItems[1].Text }).ToArray();
        }

        [Fact]
        public void ListsProcessesAndFollowsThemOnEachRefresh()
        {
            var ending = StartWatermarked("pw", "m");
            ShowForm();
            // Refresh runs every ten seconds, so tests call the tick directly instead of waiting.
            Assert.Equal(10000, Forms.Get<System.Windows.Forms.Timer>(form, "timerProcessRefresh").Interval);
            Assert.Equal(3, Row(ending.Id).SubItems.Count);
            var own = Row(Process.GetCurrentProcess().Id);
            // Selected before refresh to check that rows of still-running processes are kept as
            // the same objects, selection included.
            own.Selected = true;

            End(ending);
            var later = StartWatermarked("pw", "m");
            Forms.Call(form, "timerProcessRefresh_Tick", form, EventArgs.Empty);

            Assert.Null(Row(ending.Id));
            Assert.NotNull(Row(later.Id));
            Assert.Same(own, Row(Process.GetCurrentProcess().Id));
            Assert.Same(own, Processes.SelectedItems[0]);
        }

        [Fact]
        public void ListsProcessesWhileOthersEnd()
        {
            // Keeps short processes starting and ending, so the refresh meets processes that
            // vanish while being listed.
            bool churning = true;
            var churn = new Thread(() =>
            {
                while (churning)
                {
                    Process.Start(new ProcessStartInfo("true") { UseShellExecute = false }).WaitForExit();
                }
            });
            churn.Start();
            try
            {
                ShowForm();
                Forms.Call(form, "timerProcessRefresh_Tick", form, EventArgs.Empty);
            }
            finally
            {
                churning = false;
                churn.Join();
            }

            Assert.NotNull(Row(Process.GetCurrentProcess().Id));
        }

        [Fact]
        public void StartsTheProgramPickedInTheInitialDirectory()
        {
            SetArgument("InitialDirectory", Folder);
            ShowForm();
            string program = Path.Combine(Folder, "PribeVioMapDecoder.exe");

            string shown = Forms.PickFile(() => Forms.Call(form, "btnStartProcess_Click", form, EventArgs.Empty), program);

            Assert.Equal(Path.GetFileName(Folder), shown);
            Process running = null;
            for (int i = 0; i < 50 && running == null; i++)
            {
                Thread.Sleep(100);
                // Found by its command line, excluding this test process.
                running = Process.GetProcesses().FirstOrDefault(p => p.Id != Process.GetCurrentProcess().Id && CommandLine(p).Contains(program));
            }

            Assert.NotNull(running);
            // Registered so Dispose ends it.
            started.Add(running);
        }

        private static string CommandLine(Process process)
        {
            try
            {
                return File.ReadAllText("/proc/" + process.Id + "/cmdline");
            }
            catch (IOException)
            {
                return "";
            }
        }

        [Fact]
        public void ReadsTheWatermarksOfThePassword()
        {
            var watermarked = StartWatermarked("pw", "Licensed to ACME", "Build 42", "Licensed to ACME");
            ShowForm();

            // A repeated text shows once, with its count in the first column.
            Assert.Equal(new[] { new[] { "2", "Licensed to ACME" }, new[] { "1", "Build 42" } }, Read(watermarked.Id, "pw"));
            // A wrong password yields no rows rather than an error.
            Assert.Empty(Read(watermarked.Id, "other"));
        }

        [Fact]
        public void ReadsNothingWithoutPasswordRowOrProcess()
        {
            var watermarked = StartWatermarked("pw", "Build 42");
            ShowForm();

            Assert.Equal("Password is not set", Forms.Message(() => Read(watermarked.Id, "")));
            Read(watermarked.Id, "pw");
            Row(watermarked.Id).Selected = false;
            // With no row selected, attaching keeps the earlier result list.
            Forms.Call(form, "btnAttachProcess_Click", form, EventArgs.Empty);
            Assert.Single(Forms.Get<ListView>(form, "listWatermarks").Items);

            End(watermarked);
            // Attaching to an ended process reports a message starting with "[Error]: ".
            Assert.StartsWith("[Error]: ", Forms.Message(() => Read(watermarked.Id, "pw")));
        }

        [Fact]
        public void PasswordBoxHoldsTheArgumentAndIsYellowWhenEmpty()
        {
            SetArgument("InitialPassword", "pw");
            ShowForm();
            var password = Forms.Get<TextBox>(form, "textPassword");

            Assert.Equal("pw", password.Text);
            Assert.Equal(SystemColors.Window, password.BackColor);
            password.Text = "";
            // An empty password box is marked with the Info colour.
            Assert.Equal(SystemColors.Info, password.BackColor);
        }
    }
}
