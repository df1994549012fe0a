// Stand-in for a watermarked program. The protected programs that carry watermarks are not part
// of this project; this one only holds watermarks in its memory for the watermark reader to find.
//   WatermarkedProgram.exe password message [message ...]
// Each message becomes one record in unmanaged memory: the SHA-256 hash of the UTF-8 password,
// the message's length in bytes (4 bytes, little-endian) and the message in UTF-8.
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace WatermarkedProgram {
    static class Program {
        static void Main(string[] args) {
            byte[] hash;
            using (var sha = SHA256.Create()) {
                hash = sha.ComputeHash(Encoding.UTF8.GetBytes(args[0]));
            }
            // One block holds the records one after another, in the order of the messages.
            byte[][] messages = args.Skip(1).Select(message => Encoding.UTF8.GetBytes(message)).ToArray();
            IntPtr record = Marshal.AllocHGlobal(messages.Sum(text => hash.Length + 4 + text.Length));
            foreach (var text in messages) {
                byte[] length = BitConverter.GetBytes(text.Length);
                if (!BitConverter.IsLittleEndian)
                    Array.Reverse(length);
                Marshal.Copy(hash, 0, record, hash.Length);
                Marshal.Copy(length, 0, record + hash.Length, length.Length);
                Marshal.Copy(text, 0, record + hash.Length + length.Length, text.Length);
                record += hash.Length + length.Length + text.Length;
            }
            // No second copy of the hash is left in managed memory.
            Array.Clear(hash, 0, hash.Length);

            Console.WriteLine("Watermarked program ready, PID " + Process.GetCurrentProcess().Id);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
