/*
 * Runs Hanzen, SjisEuc and Dayu in folders holding copies of the tables, on Shift_JIS files or on
 * UTF-8 piped input. Each test compares the bytes written with the expected Shift_JIS or
 * hex-written EUC-JP output. File runs write to a default name unless a second name is given.
 * Piped runs write to standard output with CR LF line ends.
 */
using Xunit;

namespace Tests
{
    /// <summary>Hanzen, SjisEuc and Dayu as converters, each in a folder holding the tables.</summary>
    public class ConverterTests
    {
        /// <summary>
        /// Test text as code page 932 bytes, the form the converters read from files.
        /// </summary>
        static byte[] Sjis(string s) => Run.Sjis.GetBytes(s);

        [Fact]
        public void HanzenMakesKatakanaFullWidth()
        {
            var run = new Run(tables: true);
            // Half-width kana and their marks become full-width kana: ｶﾞ gives ガ, and ｱﾞ gives
            // plain ア. ASCII, the space, the kanji and CR LF pass through.
            run.Write("hankaku", Sjis("ｶﾞｷﾞﾊﾟ AB 亜ｱﾞ｡\r\n"));
            run.Start("Hanzen", "hankaku");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(Sjis("ガギパ AB 亜ア。\r\n"), run.Read("Hanzen.txt"));

            // A second name replaces Hanzen.txt, and -w adds a line naming the table Hanzen uses.
            run.Start("Hanzen", "hankaku", "zenkaku", "-w");
            Assert.Equal("Hankaku~Zenkaku_katakana.bin is primarily accessible to Hanzen.\n", run.Text);
            Assert.Equal(Sjis("ガギパ AB 亜ア。\r\n"), run.Read("zenkaku"));

            // A mark with no kana before it is dropped.
            run.Write("marks", Sjis("ﾞｶaﾟ\r\n"));
            run.Start("Hanzen", "marks", "marked");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(Sjis("カa\r\n"), run.Read("marked"));
        }

        [Fact]
        public void HanzenFiltersStandardInputWithCrLf()
        {
            // Piped UTF-8 text with LF ends comes out as Shift_JIS with each LF turned into CR LF.
            var run = new Run(tables: true).Start("Hanzen", Run.Utf8.GetBytes("ﾎﾟｯﾄ 1\nｺﾞ\nﾞｶaﾟ\n"));
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(Sjis("ポット 1\r\nゴ\r\nカa\r\n"), run.Output);
        }

        [Fact]
        public void SjisEucWritesEucJpWithLfOrCrLf()
        {
            var run = new Run(tables: true);
            run.Write("doc.txt", Sjis("Aｶ亜①\r\nz\r\n"));
            run.Start("SjisEuc", "doc.txt");
            Assert.Equal(0, run.ExitCode);
            // By default, each CR LF pair in the input comes out as a single LF.
            Assert.Equal(Run.Hex("41 B6 B0A1 ADA1 0A 7A 0A"), run.Read("SjisEuc.txt"));

            // -CRLF keeps CR LF, and the other converted bytes match the default run.
            run.Start("SjisEuc", "-CRLF", "doc.txt", "euc.txt", "-w");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal("MS932~EUC-JP.bin is primarily accessible to SjisEuc.\n", run.Text);
            Assert.Equal(Run.Hex("41 B6 B0A1 ADA1 0D0A 7A 0D0A"), run.Read("euc.txt"));
        }

        [Fact]
        public void SjisEucFiltersStandardInputWithCrLf()
        {
            var run = new Run(tables: true).Start("SjisEuc", Run.Utf8.GetBytes("A亜\nB\n"));
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(Run.Hex("41 B0A1 0D0A 42 0D0A"), run.Output);
        }

        [Fact]
        public void SjisEucMissingInputPrintsItsNameAndExitsOne()
        {
            // A missing input puts only its name on standard error.
            var run = new Run(tables: true).Start("SjisEuc", "nofile");
            Assert.Equal(1, run.ExitCode);
            Assert.Equal("nofile\n", run.Errors);
        }

        [Fact]
        public void DayuCopiesStandardInputThroughTableAsShiftJis()
        {
            // With no edit options, Dayu passes the characters through its table unchanged.
            var run = new Run(tables: true).Start("Dayu", Run.Utf8.GetBytes("Aｱ亜①\nb\n"));
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(Sjis("Aｱ亜①\r\nb\r\n"), run.Output);
        }
    }
}
