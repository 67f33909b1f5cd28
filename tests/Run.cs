/*
 * Runs a built program as a separate dotnet process in a temporary folder of its own. It feeds
 * optional bytes to standard input and keeps the raw standard output, the standard error text and
 * the exit code. Helpers write and read files in that folder and read the shipped tables for
 * comparison. Each Start overwrites the previous result fields and returns the same Run, so tests
 * can chain calls and reuse the folder across runs.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace Tests
{
    /// <summary>
    /// Starts one of the built programs as `dotnet Name.dll args` in a fresh working folder and
    /// keeps what it gives back.
    /// </summary>
    class Run
    {
        public static readonly Encoding Sjis;
        public static readonly Encoding Utf8 = new UTF8Encoding(false);

        static Run()
        {
            // Code page 932 and euc-jp come from this provider. Registering it first lets
            // GetEncoding find them, both here and in tests that call GetEncoding directly.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            Sjis = Encoding.GetEncoding(932);
        }

        /// <summary>
        /// Spaces only separate groups, so "41 B0A1" gives three bytes.
        /// </summary>
        public static byte[] Hex(string s) => Convert.FromHexString(s.Replace(" ", ""));

        public readonly string Folder;
        public int ExitCode;
        public byte[] Output;
        public string Errors;

        /// <summary>A fresh folder, holding copies of the three tables when asked.</summary>
        public Run(bool tables = false)
        {
            Folder = Path.Combine(Path.GetTempPath(), "japanese-tools-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            if (tables)
            {
                // Every file in the tables folder beside the test assembly is copied, so editors
                // change the copies and not the shipped files that Table reads.
                foreach (string table in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "tables")))
                {
                    File.Copy(table, Path.Combine(Folder, Path.GetFileName(table)));
                }
            }
        }

        public string PathOf(string name) => Path.Combine(Folder, name);

        public void Write(string name, byte[] bytes) => File.WriteAllBytes(PathOf(name), bytes);

        public byte[] Read(string name) => File.ReadAllBytes(PathOf(name));

        public byte[] Table(string name) => File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "tables", name));

        /// <summary>Standard output as UTF-8 text, the console's encoding on this host.</summary>
        public string Text => Utf8.GetString(Output);

        public Run Start(string program, byte[] input, params string[] args)
        {
            var start = new ProcessStartInfo("dotnet")
            {
                WorkingDirectory = Folder,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
            };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, program + ".dll"));
            foreach (string arg in args) start.ArgumentList.Add(arg);
            using (Process process = Process.Start(start))
            {
                // Both output pipes are drained while input is still being written, so a program
                // that fills a pipe cannot block the test.
                var errors = process.StandardError.ReadToEndAsync();
                var output = new MemoryStream();
                var copy = process.StandardOutput.BaseStream.CopyToAsync(output);
                if (input != null) process.StandardInput.BaseStream.Write(input);
                // Closing standard input signals end of input even when no bytes were given, so
                // programs that read it can finish.
                process.StandardInput.Close();
                copy.Wait();
                process.WaitForExit();
                // Output stays as raw bytes so Shift_JIS and EUC-JP results compare exactly.
                Output = output.ToArray();
                Errors = errors.Result;
                ExitCode = process.ExitCode;
            }
            return this;
        }

        public Run Start(string program, params string[] args) => Start(program, null, args);
    }
}
