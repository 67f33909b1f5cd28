/*
 * Produces a copy of a binary table of RECORD_COUNT fixed four-byte records, in which the last two
 * bytes of the records whose key matches a given character are replaced. editRecord handles one
 * pair of characters and editManyRecords handles a file of pairs. Both find the source table by
 * trying four locations and turn characters into numbers with kanjiCode. They take the replacement
 * bytes from SparseEUC's working method and write every record to binary.tmp. renameBinaryFile
 * then copies that file to the output name. kanjiCode and inverted share one rule: a two-byte code
 * is the first byte times 256 plus the second.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;


namespace Diyo {
    class Editing {
        private const bool 
            PLEASE_CHECK       =  true;
        private const int  
            BLOCK_SIZE         =  1024,
            DATA_ARRAY_LIMIT   =   906,
            DOUBLE_KANJI       = 4,
            ERROR_CODE         = 1,
            EUC_KANJI_SIZE     = 2,
            FIRST_KANJI        =   159,
            KANA_KUTEN         =   161,
            KANA_HANDAKUTEN    =   223,
            RECORD_COUNT       =  7882,
            SJIS_KANJI_SIZE    = 2,
            YEN_SIZE           = 1;
        private const string
            C_SJIS_EUC_BIN     = "C:\\sjisEUCjpCS\\MS932~EUC-JP.bin",
            TEMPORARY_BINARY   = "binary.tmp",
            RIGHT_ARROW        = " ⇒ ",
            SJIS_EUC_BIN       = "MS932~EUC-JP.bin",
            YEN                = "\\";
        /// <summary>
        /// One slot per pair read by editManyRecords; slots past setLimit stay null.
        /// </summary>
        private NormalSubstitute[] 
            data               = new NormalSubstitute[DATA_ARRAY_LIMIT];
        /*------------------------------------------------------------------*
         * private methods                                                  *
         *------------------------------------------------------------------*/
        private bool renameBinaryFile(string binaryName) {
            // The result is true unless an IOException is caught.
            bool result  = true;
            byte[] block = new byte[BLOCK_SIZE];
            // The output is deleted first because File.OpenWrite does not truncate an existing
            // file, so a longer old file would keep its tail.
            if (File.Exists(binaryName)) {
                File.Delete(binaryName);
            }
            try {
                Stream s,
                       t;
                s = File.OpenRead(TEMPORARY_BINARY);
                t = File.OpenWrite(binaryName);
                while(true) {
                    int bytesRead = s.Read(block,0,BLOCK_SIZE);
                    if (bytesRead <= 0) break;
                    t.Write(block,0,bytesRead);
                }
                s.Close();
                t.Close();
                // The temporary file is removed only after a full copy; when an IOException is
                // caught it is left in place.
                File.Delete(TEMPORARY_BINARY);
            } catch (IOException e) {
                Console.Error.WriteLine(TEMPORARY_BINARY);
                Error.handler(e.ToString());
                result = false;
            }
            return result;
        }
        /// <summary>
        /// Combines the first two bytes into one number, high byte first: bytes 0x88 and 0x9F give
        /// 0x889F. Bytes 2 and 3 are ignored.
        /// </summary>
        private int inverted(byte[] c) {
            int kanjiCode  = c[0];
            kanjiCode  <<= 8;
            kanjiCode  +=  c[1];
            return kanjiCode;
        }
        /// <summary>
        /// Returns the number for the first character of line in code page 932 and ignores the
        /// rest. A byte from 129 to 252, outside 161 to 223, starts a two-byte code that inverted
        /// builds from it and the next byte. Any other first byte is returned as is, so N gives
        /// 0x4E. An empty string, or a lone starting byte with nothing after it, gives 0.
        /// </summary>
        private int kanjiCode(string line) {
            bool    twoByte      = false;
            Encoding  sjis         = Encoding.GetEncoding(932);
            byte[]    bytes        = sjis.GetBytes(line);
            int       j      =   0,
                      b      =   0,
                      result =   0,
                      length =   sjis.GetByteCount(line);
            byte[]    pair = new byte[DOUBLE_KANJI];

            for(int i=0; i<length; i++) {
                b = bytes[i];
                if (twoByte) {
                    pair[0]  =   bytes[j];
                    pair[1]  =   bytes[i];
                    result   =   inverted(pair);
                    break;
                } else if (129 <= b && b<=252) {
                    if (KANA_KUTEN <= b && b<=KANA_HANDAKUTEN) {
                        result   = b; 
                        break; 
                    }
                    j=i;
                    twoByte  = true;
                } else {
                    result   =   b;
                    break;
                }
            } /* for */
            return result;
        }
        /// <summary>
        /// Takes the running assembly's path up to and including its last backslash and appends the
        /// table name, so C:\tools\Diyo.dll gives C:\tools\MS932~EUC-JP.bin. With no backslash,
        /// index becomes 0 and the bare name is returned.
        /// </summary>
        private string   locateBinaryAssembly() {
            Assembly assembly ;
            int      index;
            string   path,
                     answer;
            
            assembly =  System.Reflection.Assembly.GetExecutingAssembly();
            path     =  assembly.Location;
            index    =  path.LastIndexOf(YEN);
            index    ++;
            answer   =  path.Substring(0,index) + SJIS_EUC_BIN;
            return answer;
        }
        /// <summary>
        /// Returns false when table.setting fails or no candidate table opens; otherwise returns
        /// the result of renameBinaryFile.
        /// </summary>
        public bool  editRecord(string normal
                               ,string substitute
                               ,string binaryName
                               ,bool whichTable) {
            byte[]      inRecord     = new byte[DOUBLE_KANJI];
            byte[]      outRecord    = new byte[DOUBLE_KANJI];
            CommandPath commandPath  = new CommandPath();
            int         normalCode, 
                        substituteCode,
                        recordCode;
            // Empty when the name is not found on the path. Opening an empty name then throws, and
            // the loop below catches that and treats it as a miss.
            string      fullBinPath  = commandPath.pathName(SJIS_EUC_BIN),
                        workFile     = C_SJIS_EUC_BIN;
            string[]    bins ={ 
                                ""
                               ,""
                               ,""
                               ,""
                              };
            SparseEUC   table        = new SparseEUC();
                
            if (!table.setting(whichTable))  {
                Console.Error.WriteLine("s->setting(whichTable)");
                return false;
            }
            bins[0] =  C_SJIS_EUC_BIN;
            bins[1] =  SJIS_EUC_BIN;
            bins[2] =  fullBinPath; 
            bins[3] =  locateBinaryAssembly();
            // Candidates are tried in this order: the fixed folder, the current directory, the
            // search path, then the executable's folder. The first one that opens becomes
            // workFile.
            for (int i=0; i<=3; i++) {
                try {
                    Stream        checker;
                    checker   =  File.OpenRead(bins[i]);
                    workFile  =  bins[i];
                    checker.Close();
                } catch (Exception e) {
                    Error.handler(e.ToString()); 
                    // The search is abandoned when the last candidate, the executable's folder,
                    // fails too.
                    if (i==3) {
                        Console.Error.WriteLine(SJIS_EUC_BIN);
                        return false;
                    }
                    continue;
                }
                break;
            }
           
            // Both codes are printed as four hex digits around the arrow before any record is
            // read.
            normalCode      = kanjiCode(normal);
            Console.Write(normalCode.ToString("X4"));
            Console.Write(RIGHT_ARROW);
            substituteCode  = kanjiCode(substitute);
            Console.WriteLine(substituteCode.ToString("X4"));
            // Deleted first for the same reason as in renameBinaryFile: OpenWrite would leave old
            // bytes past the new end.
            if (File.Exists(TEMPORARY_BINARY)) {
                File.Delete(TEMPORARY_BINARY);
            }
            {
                Stream workingToRead,
                       workingToWrite;
                workingToRead  =  File.OpenRead(workFile);
                workingToWrite =  File.OpenWrite(TEMPORARY_BINARY);
                // Every record is copied, so the output has RECORD_COUNT records whether or not
                // any of them matched. Records numbered below FIRST_KANJI are keyed by their first
                // byte alone, and later records by their first two bytes through inverted.
                for(int i=1; i<=RECORD_COUNT; i++) {
                    workingToRead.Read(inRecord,0,DOUBLE_KANJI);
                    if (i<FIRST_KANJI) {
                        recordCode =  inRecord[0];
                    } else {
                        recordCode =  inverted(inRecord);
                    }
                    outRecord[0] =  inRecord[0];
                    outRecord[1] =  inRecord[1];
                    // Every record whose key equals normalCode is changed, not only the first.
                    if (recordCode == normalCode) {
                        outRecord[2] =  table.working(substituteCode,0);
                        outRecord[3] =  table.working(substituteCode,1);
                    } else {
                        outRecord[2] =  inRecord[2];
                        outRecord[3] =  inRecord[3];
                    }
                    workingToWrite.Write(outRecord,0,DOUBLE_KANJI);
                }
                workingToRead.Close();
                workingToWrite.Close();
                // Both streams are closed before the copy, so binaryName may name the very file
                // that was read.
                return renameBinaryFile(binaryName);
            }
        }
        /// <summary>
        /// Reads pairs from text, then makes one pass over the records as editRecord does. A record
        /// is changed when a pair still marked for checking has a first character whose code equals
        /// the record's key. Returns false on an IOException, a failed setting call or when no
        /// table can be opened.
        /// </summary>
        public bool editManyRecords(string text
                                   ,string binaryName
                                   , bool whichTable) {
            bool            result          = true,
                            matched         = false;
            byte[]          inRecord        = new byte[DOUBLE_KANJI],
                            outRecord       = new byte[DOUBLE_KANJI];
            CommandPath     commandPath     = new CommandPath();
            int             normalCode      = 0,
                            substituteCode  = 0x8750,
                            recordCode      = 0,
                            setLimit        = -1;
            string          normal          = null,
                            substitute      = null,
                            eucjpBin        = commandPath.pathName(SJIS_EUC_BIN),
                            workFile        = C_SJIS_EUC_BIN;
            string[]        bins ={ 
                                    ""
                                   ,""
                                   ,""
                                   ,""
                                  };

            try {
                StreamReader    reader;
                reader      =   new StreamReader(text, Encoding.Default);
                // At most DATA_ARRAY_LIMIT pairs are read; a line shorter than two characters
                // holds no pair and is passed over.
                for (int i=0; i<DATA_ARRAY_LIMIT; i++ ) {
                    string  line;
                    line    =   reader.ReadLine();
                    if (line == null) break;
                    if (line.Length < 2) {
                        i--;
                        continue;
                    }
                    // Only the first two characters of a line count: a line ⑳廿x pairs ⑳ with 廿,
                    // and the x is ignored.
                    normal     =   line.Substring( 0, 1 );
                    substitute =   line.Substring( 1, 1 );
                    data[i]    =   new NormalSubstitute(normal,substitute,PLEASE_CHECK);
                    // setLimit is the index of the last pair stored, so the later loop runs to it
                    // inclusively; it stays -1 when the file holds no pair.
                    setLimit   =   i;
                }
                reader.Close();
                SparseEUC       table   =   new SparseEUC();
                
                if (!table.setting(whichTable))  {
                    Console.Error.WriteLine("s->setting(whichTable)");
                    return false;
                }
                bins[0] =  C_SJIS_EUC_BIN;
                bins[1] =  SJIS_EUC_BIN;
                bins[2] =  eucjpBin; 
                bins[3] =  locateBinaryAssembly();
                // The same four candidates are tried in the same order as in editRecord.
                for (int i=0; i<=3; i++) {
                    try {
                        Stream    checker;
                        checker    =   File.OpenRead(bins[i]);
                        workFile   =   bins[i];
                        checker.Close();
                        break;
                    } catch (Exception e) {
                        Error.handler(e.ToString()); 
                        if (i==3) {
                            Console.Error.WriteLine(SJIS_EUC_BIN);
                            return false;
                        }
                    }
                }
                if (File.Exists(TEMPORARY_BINARY)) {
                    File.Delete(TEMPORARY_BINARY);
                }
                {
                    Stream     workingToRead,
                               workingToWrite;
                    workingToRead  =  File.OpenRead(workFile);
                    workingToWrite =  File.OpenWrite(TEMPORARY_BINARY);
                    for(int i=1; i<=RECORD_COUNT; i++) {
                        workingToRead.Read(inRecord,0,DOUBLE_KANJI);
                        if (i<FIRST_KANJI) {
                            recordCode =  inRecord[0];
                        } else {
                            recordCode =  inverted(inRecord);
                        }
                        outRecord[0] =  inRecord[0];
                        outRecord[1] =  inRecord[1];
                        // Pairs are checked in file order and the first match wins; data[k] is
                        // never null here because slots 0 to setLimit were all filled.
                        for (int k=0; k<=setLimit; k++ ) {
                            if (data[k].pleaseCheck()) {
                                /* 2BYTEINCOMING */
                                normalCode =   kanjiCode(data[k].normalCharacter());
                                if (recordCode==normalCode) {
                                    substituteCode =   kanjiCode(data[k].substituteCharacter());
                                    matched        =   true;
                                    // Clearing the flag means each pair changes at most one
                                    // record, the first one whose key matches; later records with
                                    // the same key keep their bytes.
                                    data[k].sure();
                                    break;
                                }
                                // matched is reset on every miss so a record takes its own bytes
                                // unless the last pair checked matched.
                                matched =   false;
                            } else {
                                matched =   false;
                            }
                        }
                        if (matched) {
                            outRecord[2] =  table.working(substituteCode,0);
                            outRecord[3] =  table.working(substituteCode,1);
                        } else {
                            outRecord[2] =  inRecord[2];
                            outRecord[3] =  inRecord[3];
                        }
                        workingToWrite.Write(outRecord,0,DOUBLE_KANJI);
                    }
                    workingToRead.Close();
                    workingToWrite.Close();
                    result = renameBinaryFile(binaryName);
                }
            } catch(IOException error) {
                Error.handler(error.ToString()); 
                Console.Error.WriteLine(text);
                result         =   false;
            }
            return result;
        }
    }
}
