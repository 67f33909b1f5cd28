/*
 * Runs Atnd on small files in a fresh folder and on piped standard input, checking the exit code
 * and standard output. Most tests select lines from a ten-line ASCII file: one line by number, or
 * a window after, before or around it, or the head, a range or the tail. Others read the -LF
 * report, which gives the line count and the longest byte span between LFs or between a chosen
 * separator. One test checks the output for a missing file.
 */
using System.Text;
using Xunit;

namespace Tests
{
    public class AtndTests
    {
        /// <summary>
        /// Line n reads Ln and ends in LF, so L10 is the longest line at three bytes.
        /// </summary>
        static readonly string Ten = "L1\nL2\nL3\nL4\nL5\nL6\nL7\nL8\nL9\nL10\n";

        static Run WithFile(string name, byte[] bytes)
        {
            var run = new Run();
            run.Write(name, bytes);
            return run;
        }

        static Run Ascii() => WithFile("f.txt", Run.Utf8.GetBytes(Ten));

        [Fact]
        public void PrintsLineNInCodePage932Utf8AndEucJp()
        {
            // Files are read as code page 932 unless -8 or -e is given. The euc-jp lookup below
            // works because Run's static constructor has already registered the code-page
            // provider.
            var run = WithFile("s.txt", Run.Sjis.GetBytes("一\n二行目\n"));
            run.Start("Atnd", "-p2", "s.txt");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal("二行目\n", run.Text);

            run.Write("u.txt", Run.Utf8.GetBytes("一\n二行目\n"));
            Assert.Equal("二行目\n", run.Start("Atnd", "-p2", "-8", "u.txt").Text);

            run.Write("e.txt", Encoding.GetEncoding("euc-jp").GetBytes("一\n二行目\n"));
            Assert.Equal("二行目\n", run.Start("Atnd", "-p2", "-e", "e.txt").Text);
        }

        [Fact]
        public void PrintsLinesAfterBeforeAndAroundWithNumbers()
        {
            var run = Ascii();
            Assert.Equal("L3\nL4\nL5\n", run.Start("Atnd", "-a2", "-p3", "f.txt").Text);
            Assert.Equal("L1\nL2\nL3\n", run.Start("Atnd", "-b2", "-p3", "f.txt").Text);
            Assert.Equal("L5\nL6\nL7\n", run.Start("Atnd", "-c1", "-p6", "f.txt").Text);
            // -n puts each line's right-aligned number and a bar in front of it.
            run.Start("Atnd", "-c1", "-p6", "-n", "f.txt");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal("         5|L5\n         6|L6\n         7|L7\n", run.Text);

            // The file ends one line after the target: the window still starts 2 lines before it.
            Assert.Equal("L7\nL8\nL9\nL10\n", run.Start("Atnd", "-c2", "-p9", "f.txt").Text);
            // Piped input with no file name gives the same window.
            Assert.Equal("L7\nL8\nL9\nL10\n", run.Start("Atnd", Run.Utf8.GetBytes(Ten), "-c2", "-p9").Text);
        }

        [Fact]
        public void HeadOfFileAndOfStandardInput()
        {
            var run = Ascii();
            Assert.Equal("L1\nL2\nL3\n", run.Start("Atnd", "-h3", "f.txt").Text);
            run.Start("Atnd", Run.Utf8.GetBytes(Ten), "-h3");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal("L1\nL2\nL3\n", run.Text);
        }

        [Fact]
        public void PrintsRangeOfLines()
        {
            // The range 4-6 includes both ends.
            var run = Ascii().Start("Atnd", "-i4-6", "f.txt");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal("L4\nL5\nL6\n", run.Text);
        }

        [Fact]
        public void PrintsLastLines()
        {
            var run = Ascii().Start("Atnd", "-t2", "f.txt");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal("L9\nL10\n", run.Text);
        }

        [Fact]
        public void MeasureReportsLineCountLongestSpanAndLine()
        {
            var run = Ascii().Start("Atnd", "-LF", "-p1", "f.txt");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal("f.txt: 10 lines\nmaximum LF-to-LF span of 3 bytes (line-10)\nL1\n", run.Text);

            run.Write("one.txt", Run.Sjis.GetBytes("亜亜\n"));
            // A single line is reported in the singular, and two Shift_JIS kanji make a span of
            // four bytes.
            Assert.Equal("one.txt: 1 line\nmaximum LF-to-LF span of 4 bytes (line-1)\n亜亜\n",
                run.Start("Atnd", "-LF", "-p1", "one.txt").Text);

            // A last line with no LF is counted and measured.
            run.Write("n.txt", Run.Sjis.GetBytes("a\nbbb"));
            Assert.Equal("n.txt: 2 lines\nmaximum LF-to-LF span of 3 bytes (line-2)\na\n",
                run.Start("Atnd", "-LF", "-p1", "n.txt").Text);
        }

        [Fact]
        public void MeasureReportsLongestSeparatorSpanOnLine()
        {
            var run = WithFile("c.txt", Run.Sjis.GetBytes("亜亜,a,bbbbbb,\nx\n"));
            run.Start("Atnd", "-LF", "-s,", "-p1", "c.txt");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal("c.txt: 2 lines\nmaximum separator-to-separator span of 6 bytes (line-1)\n亜亜,a,bbbbbb,\n", run.Text);
            // A hex escape for the separator gives the same report as the literal comma.
            Assert.Equal(run.Text, run.Start("Atnd", "-LF", @"-s\x2C", "-p1", "c.txt").Text);

            run.Write("k.txt", Run.Sjis.GetBytes("a｡bb｡c\n"));
            // A single-byte half-width mark also works as a separator: spans a, bb and c give a
            // maximum of 2.
            Assert.Equal("k.txt: 1 line\nmaximum separator-to-separator span of 2 bytes (line-1)\na｡bb｡c\n",
                run.Start("Atnd", "-LF", "-s｡", "-p1", "k.txt").Text);
            run.Write("t.txt", Run.Sjis.GetBytes("a\tbbbb\tc\n"));
            Assert.Contains(" span of 4 bytes ", run.Start("Atnd", "-LF", @"-s\t", "-p1", "t.txt").Text);
        }

        [Fact]
        public void FieldCheckPrintsLinesWhoseSeparatorCountDiffers()
        {
            // Only the third line is printed, because it holds one comma where the other lines
            // hold two.
            var run = WithFile("c.txt", Run.Sjis.GetBytes("亜亜,い,う\nえ,お,か\nき,く\n"));
            run.Start("Atnd", "-LF", "-s,", "-f", "c.txt");
            Assert.Equal("き,く\n", run.Text);
        }

        [Fact]
        public void StandardInputReportUnderLabel()
        {
            // -= gives the label that names piped input in the report.
            var run = new Run().Start("Atnd", Run.Utf8.GetBytes("ab\n亜亜亜\nc\n"), "-LF", "-=DIR", "-p3");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal("DIR: 3 lines\nmaximum LF-to-LF span of 6 bytes (line-2)\nc\n", run.Text);
        }

        [Fact]
        public void MissingFileExitsOne()
        {
            // A missing file gives exit code 1, its name on standard error and exception text on
            // standard output.
            var run = new Run().Start("Atnd", "-p3", "nofile");
            Assert.Equal(1, run.ExitCode);
            Assert.Equal("FileStream() error: nofile\n", run.Errors);
            Assert.StartsWith("System.Exception: checkBufferSize() error: -1", run.Text);
        }
    }
}
