/*
 * Checks that each program's -V prints its version, a blank line and usage lines without their #
 * comments, and that -VC prints the same lines with comments. Both options exit with code 1. Atnd
 * writes this text to standard error, the others to standard output.
 */
using Xunit;

namespace Tests
{
    public class VersionTests
    {
        [Theory]
        [InlineData("Atnd", "Atnd C# Version 1.03", "atnd -a2 -p567 file        # 2 lines after line-567 ", true)]
        [InlineData("Dayu", "Dayu C# Version 1.01", "Dayu -f sortkCxx.txt       # Edit according to sortkCxx.txt ", false)]
        [InlineData("Diyo", "Diyo C# Version 1.02", "Diyo -f bars.txt     # Edit according to bars.txt ", false)]
        [InlineData("Hanzen", "Hanzen Version 1.02", "Hanzen hankaku              # Read hankaku to produce Hanzen.txt ", false)]
        [InlineData("Rufeol", "Rufeol C# Version 1.01", "Rufeol -u3 text      # Remove 3 unnecessary characters from every end of line. ", false)]
        [InlineData("SjisEuc", "SjisEuc C# Version 1.02", "SjisEuc Shift_JIS.txt                   # Produce SjisEuc.txt ", false)]
        public void VersionAndUsageExitOne(string program, string version, string firstUsage, bool onErrors)
        {
            var run = new Run();
            run.Start(program, "-V");
            Assert.Equal(1, run.ExitCode);
            string bare = onErrors ? run.Errors : run.Text;
            // The short form of the first usage line keeps the text up to and including the space
            // before #.
            Assert.StartsWith(version + "\n\n" + firstUsage.Substring(0, firstUsage.IndexOf(" # ") + 1) + "\n", bare);
            Assert.DoesNotContain(" # ", bare);

            run.Start(program, "-VC");
            Assert.Equal(1, run.ExitCode);
            string usage = onErrors ? run.Errors : run.Text;
            Assert.StartsWith(version + "\n\n" + firstUsage + "\n", usage);
            // Both forms have the same number of lines.
            Assert.Equal(bare.Split('\n').Length, usage.Split('\n').Length);
        }
    }
}
