/*
 * Checks Dayu, which edits the table in its folder and then converts a document with it, and Diyo,
 * which edits the other table in place or into a new file that SjisEuc then uses. Each table
 * record is 4 bytes: two key bytes followed by two replacement bytes. Expected tables start from
 * the shipped copy read through Run.Table, with one record's last two bytes replaced. Several
 * tests chain runs, so later expectations depend on edits made earlier in the same folder.
 */
using System.IO;
using Xunit;

namespace Tests
{
    /// <summary>The table editors Dayu and Diyo, each in a folder holding copies of the tables.</summary>
    public class EditorTests
    {
        const string ShiftJisTable = "MS932~Shift_JIS.bin";
        const string EucTable = "MS932~EUC-JP.bin";
        /// <summary>A's record is the 34th: single-byte records start at 0x20.</summary>
        const int RecordA = (0x41 - 0x20) * 4;

        static byte[] Sjis(string s) => Run.Sjis.GetBytes(s);

        /// <summary>The shipped table with the one record at offset given new bytes 2 and 3.</summary>
        static byte[] Edited(Run run, string table, int offset, byte first, byte second)
        {
            // Table reads a new array from the build output, so changing it leaves both the
            // shipped file and the folder copy alone.
            byte[] expected = run.Table(table);
            expected[offset + 2] = first;
            expected[offset + 3] = second;
            return expected;
        }

        /// <summary>
        /// Returns the offset of the first 4-byte record whose two key bytes equal lead and trail,
        /// or -1 when no record matches.
        /// </summary>
        static int RecordOf(Run run, string table, byte lead, byte trail)
        {
            byte[] bytes = run.Table(table);
            for (int i = 0; i < bytes.Length; i += 4)
            {
                if (bytes[i] == lead && bytes[i + 1] == trail) return i;
            }
            return -1;
        }

        [Fact]
        public void DayuEditsOneRecordThenConvertsDocument()
        {
            var run = new Run(tables: true);
            run.Write("doc.txt", Sjis("ABA\n"));
            // -k names the key character and -a its replacement, and the message shows both as
            // four hex digits.
            run.Start("Dayu", "-kA", "-aN", "doc.txt");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal("0041 ⇒ 004E\n", run.Text);
            Assert.Equal(Edited(run, ShiftJisTable, RecordA, 0x4E, 0x00), run.Read(ShiftJisTable));
            // Dayu.txt is the default output: both A's become N, B passes through, and LF is
            // written as CR LF.
            Assert.Equal(Sjis("NBN\r\n"), run.Read("Dayu.txt"));

            // -LF keeps LF line ends, and the second name replaces Dayu.txt.
            run.Start("Dayu", "-LF", "-kA", "-aN", "doc.txt", "d");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(Sjis("NBN\n"), run.Read("d"));
        }

        [Fact]
        public void DayuSubstitutesDoubleByteCharacterWithS()
        {
            var run = new Run(tables: true);
            run.Write("doc.txt", Sjis("x①y\n"));
            // -m and -s do the same for a double-byte key and replacement.
            run.Start("Dayu", "-m①", "-s１", "doc.txt", "dest.txt");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal("8740 ⇒ 8250\n", run.Text);
            Assert.Equal(Sjis("x１y\r\n"), run.Read("dest.txt"));
        }

        [Fact]
        public void DayuEditsEveryPairOfRulesFile()
        {
            var run = new Run(tables: true);
            // Each rules line holds a key character followed by its replacement, read as UTF-8.
            run.Write("rules.txt", Run.Utf8.GetBytes("①１\nAN\n"));
            run.Write("doc.txt", Sjis("A①B\n"));
            run.Start("Dayu", "-f", "rules.txt", "doc.txt", "dest.txt");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(Sjis("N１B\r\n"), run.Read("dest.txt"));

            run.Write("rules.txt", Run.Utf8.GetBytes("BM\n"));
            // With only -f given, Dayu.txt holds the rules file's own line converted, so BM
            // becomes MM.
            run.Start("Dayu", "-f", "rules.txt");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(Sjis("MM\r\n"), run.Read("Dayu.txt"));

            // Lines too short to hold a pair are passed over; a file with none leaves the table.
            run.Write("rules.txt", Run.Utf8.GetBytes("\nC\nCK\n"));
            run.Write("c.txt", Sjis("C\n"));
            // Of the three lines, only CK takes effect, so C converts to K.
            run.Start("Dayu", "-f", "rules.txt", "c.txt", "short.txt");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(Sjis("K\r\n"), run.Read("short.txt"));
            // Snapshot of the table after the CK edit, compared after the empty rules file has
            // run.
            byte[] table = run.Read(ShiftJisTable);
            run.Write("none.txt", new byte[0]);
            run.Start("Dayu", "-f", "none.txt", "c.txt", "none.out");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(table, run.Read(ShiftJisTable));
        }

        [Fact]
        public void DayuEditsTableOnlyWithRAndShowsTableWithW()
        {
            // -r- edits the table without converting anything, and the -w message comes before the
            // edit line.
            var run = new Run(tables: true).Start("Dayu", "-m①", "-s１", "-w", "-r-");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal("MS932~Shift_JIS.bin is primarily accessible to Dayu.\n8740 ⇒ 8250\n", run.Text);
            // The edited record is found by the key bytes that the message shows.
            Assert.Equal(Edited(run, ShiftJisTable, RecordOf(run, ShiftJisTable, 0x87, 0x40), 0x82, 0x50),
                run.Read(ShiftJisTable));
            // Nothing was converted, so the default output file does not exist.
            Assert.False(File.Exists(run.PathOf("Dayu.txt")));
        }

        [Fact]
        public void DayuMissingRulesFileLeavesTable()
        {
            var run = new Run(tables: true).Start("Dayu", "-f", "norules.txt");
            Assert.Equal(1, run.ExitCode);
            Assert.StartsWith("norules.txt\n", run.Errors);
            // The folder's table still equals the shipped one.
            Assert.Equal(run.Table(ShiftJisTable), run.Read(ShiftJisTable));
        }

        [Fact]
        public void DayuAndDiyoWithoutTableExitOne()
        {
            // This Run has no tables, so both editors stop with exit code 1 and write no file.
            var run = new Run();
            run.Write("doc.txt", Sjis("A\n"));
            run.Start("Dayu", "-kA", "-aN", "doc.txt");
            Assert.Equal(1, run.ExitCode);
            Assert.False(File.Exists(run.PathOf("Dayu.txt")));
            Assert.Equal(1, run.Start("Diyo", "-kA", "-aN", "new.bin").ExitCode);
            Assert.False(File.Exists(run.PathOf("new.bin")));
        }

        [Fact]
        public void DiyoEditsTableInPlaceOrIntoFile()
        {
            // A third name sends the edited table to new.bin, and the folder's table stays as
            // shipped.
            var run = new Run(tables: true).Start("Diyo", "-kA", "-aN", "new.bin");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal("0041 ⇒ 004E\n", run.Text);
            Assert.Equal(run.Table(EucTable), run.Read(EucTable));
            Assert.Equal(Edited(run, EucTable, RecordA, 0x4E, 0x00), run.Read("new.bin"));

            // With no output name, Diyo edits the folder's table in place.
            run.Start("Diyo", "-kA", "-aN");
            Assert.Equal(Edited(run, EucTable, RecordA, 0x4E, 0x00), run.Read(EucTable));

            byte[] expected = run.Read(EucTable);
            // B's record comes 4 bytes after A's. x starts from the table already edited in place,
            // so it carries both edits.
            expected[RecordA + 4 + 2] = 0x4D;
            run.Start("Diyo", "-kB", "-aM", "x");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal(expected, run.Read("x"));
        }

        [Fact]
        public void DiyoEditThenSjisEucConvertsWithIt()
        {
            var run = new Run(tables: true);
            run.Write("doc.txt", Sjis("①\n"));
            // Diyo's -s and -e give a double-byte key and replacement, and SjisEuc then converts
            // with the edited table.
            run.Start("Diyo", "-s①", "-e１", "-w");
            Assert.Equal(0, run.ExitCode);
            Assert.Equal("MS932~EUC-JP.bin is primarily accessible to Diyo.\n8740 ⇒ 8250\n", run.Text);
            run.Start("SjisEuc", "doc.txt");
            Assert.Equal(Run.Hex("A3B1 0A"), run.Read("SjisEuc.txt"));
        }

        [Fact]
        public void DiyoEditsEveryPairOfBarsFile()
        {
            var run = new Run(tables: true);
            // Each line of the bars file pairs a key with its replacement, as in Dayu's rules
            // file.
            run.Write("bars.txt", Run.Utf8.GetBytes("①２\nAB\n"));
            run.Write("doc.txt", Sjis("A①\n"));
            run.Start("Diyo", "-f", "bars.txt");
            Assert.Equal(0, run.ExitCode);
            run.Start("SjisEuc", "doc.txt");
            // A now comes out as 0x42, the byte for B, and ① comes out as the edited two bytes.
            Assert.Equal(Run.Hex("42 A3B2 0A"), run.Read("SjisEuc.txt"));

            // Lines too short to hold a pair are passed over; a file with none leaves the table.
            run.Write("bars.txt", Run.Utf8.GetBytes("\nA\nAC\n"));
            // AC replaces the earlier AB edit, so the first output byte moves from 0x42 to 0x43.
            run.Start("Diyo", "-f", "bars.txt");
            Assert.Equal(0, run.ExitCode);
            run.Start("SjisEuc", "doc.txt");
            Assert.Equal(Run.Hex("43 A3B2 0A"), run.Read("SjisEuc.txt"));
            byte[] table = run.Read(EucTable);
            run.Write("none.txt", new byte[0]);
            Assert.Equal(0, run.Start("Diyo", "-f", "none.txt").ExitCode);
            Assert.Equal(table, run.Read(EucTable));
        }
    }
}
