/*
 * Runs Rufeol on a UTF-8 text file in a fresh folder and checks the bytes of the file it writes,
 * draft.txt unless a second name is given. -uN cuts N bytes before each LF, and -r or -CRLF ends
 * lines with CR LF. -w2 or -x2 collapse double-spaced text.
 */
using Xunit;

namespace Tests
{
    public class RufeolTests
    {
        static byte[] Bytes(string s) => Run.Utf8.GetBytes(s);

        [Fact]
        public void RemovesBytesBeforeEachLineFeedIntoDraft()
        {
            var run = new Run();
            run.Write("text", Bytes("abcdef\nghijkl\n"));
            // Each line loses the three bytes before its LF, so abcdef becomes abc.
            run.Start("Rufeol", "-u3", "text");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(Bytes("abc\nghi\n"), run.Read("draft.txt"));
        }

        [Fact]
        public void WritesTheSecondNameInstead()
        {
            var run = new Run();
            run.Write("text", Bytes("abcdef\nghijkl\n"));
            // -u2 leaves abcd and ghij, written to new.
            run.Start("Rufeol", "-u2", "text", "new");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(Bytes("abcd\nghij\n"), run.Read("new"));
            Assert.False(System.IO.File.Exists(run.PathOf("draft.txt")));
        }

        [Fact]
        public void CarriageReturnSwitchesEndLinesWithCrLf()
        {
            var run = new Run();
            run.Write("text", Bytes("abcdef\nghijkl\n"));
            // -r and -CRLF give the same output: one byte is cut, then the line ends with CR LF.
            run.Start("Rufeol", "-u1", "-r", "text", "r.txt");
            run.Start("Rufeol", "-CRLF", "-u1", "text", "crlf.txt");
            Assert.Equal(Bytes("abcde\r\nghijk\r\n"), run.Read("r.txt"));
            Assert.Equal(Bytes("abcde\r\nghijk\r\n"), run.Read("crlf.txt"));

            // A blank line's LF alone becomes CR LF, so the output outgrows the input.
            run.Write("blank", Bytes("ab\n\ncd\n"));
            run.Start("Rufeol", "-u1", "-r", "blank", "b.txt");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(Bytes("a\r\n\r\nc\r\n"), run.Read("b.txt"));
        }

        [Fact]
        public void DoubleSpacedTextBecomesDraftWithW2()
        {
            var run = new Run();
            run.Write("text", Bytes("abcdef\r\n\r\nghijkl\r\n\r\n"));
            // Each record ends in CR LF CR LF, and the draft keeps abcdef and one LF. So the three
            // bytes -u3 drops are the CR, LF and CR before the last LF of each pair.
            run.Start("Rufeol", "-u3", "-w2", "text");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(Bytes("abcdef\nghijkl\n"), run.Read("draft.txt"));
        }

        [Fact]
        public void DoubleSpacedTextBecomesDraftWithX2()
        {
            var run = new Run();
            run.Write("text", Bytes("abcdef\r\n\r\nghijkl\r\n\r\n"));
            // -x2 on its own drops the second CR LF of each pair and keeps the first.
            run.Start("Rufeol", "-x2", "text");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(Bytes("abcdef\r\nghijkl\r\n"), run.Read("draft.txt"));
        }

        [Fact]
        public void MissingInputPrintsItsNameAndExitsOne()
        {
            // No draft is written when the input cannot be read.
            var run = new Run().Start("Rufeol", "-u3", "nofile");
            Assert.Equal(1, run.ExitCode);
            Assert.StartsWith("nofile\n", run.Errors);
            Assert.False(System.IO.File.Exists(run.PathOf("draft.txt")));
        }
    }
}
