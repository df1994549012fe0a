using System;
using System.Windows.Forms;

namespace WatermarkDecoder {
    static class Program {
        /// <summary>
        /// The first command-line argument: the password the box starts with.
        /// </summary>
        public static string InitialPassword;
        /// <summary>
        /// The second command-line argument: where "Start new process" opens its file dialog.
        /// </summary>
        public static string InitialDirectory;

        /// <summary>
        /// WatermarkDecoder.exe [password [initial directory]]
        /// </summary>
        [STAThread]
        static void Main(string[] args) {
            InitialPassword = args.Length > 0 ? args[0] : null;
            InitialDirectory = args.Length > 1 ? args[1] : null;
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new DecoderForm());
        }
    }
}
