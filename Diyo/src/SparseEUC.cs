/*
 * Loads the four-byte records of the conversion table into a flat byte map indexed by source code,
 * so the EUC-JP bytes for a code can be read back through working. setting finds the table the
 * same way Editing does: the fixed path, then the working directory, then CommandPath, then the
 * executable's folder. It then reads RECORD_COUNT records and stores each record's EUC-JP bytes at
 * code*3+place. setting must run before working can return any loaded bytes; until then every slot
 * reads as zero. clear sets all slots back to zero.
 */
using System;
using System.IO;
using System.Reflection;

namespace Diyo {
    /*------------------------------------------------------------------*
     * SparseEUC                                                        *
     *------------------------------------------------------------------*/
    class SparseEUC {
    
        /*--------------------------------------------------------------*
         * Private fields                                               *
         *--------------------------------------------------------------*/    

        private const 
            byte    ERROR_CODE         = 255;
        /// <summary>
        /// Each code owns EUC_KANJI_SIZE_1 = 3 slots in sparse, but setting only fills places 0 and
        /// 1.
        /// </summary>
        private const int
            DOUBLE_KANJI       =  4,
            EUC_KANJI_SIZE     =  2,
            EUC_KANJI_SIZE_1   =  3,
            FIRST_KANJI        =  159,
            RECORD_COUNT       =  7882,
            SJIS_KANJI_SIZE    =  2,
            YEN_SIZE           =  1;
        private const string
            C_SJIS_EUC_BIN     =  "C:\\sjisEUCjpCS\\MS932~EUC-JP.bin",
            SJIS_EUC_BIN       =  "MS932~EUC-JP.bin",
            YEN                =  "\\";

        /// <summary>
        /// The map is allocated once in the constructor and reused by setting and clear.
        /// </summary>
        private byte[]  sparse;
        private int   size;

        /*--------------------------------------------------------------*
         * Private methods.                                             *
         *--------------------------------------------------------------*/

        private int inverted(byte[] c) {
            // Only the first two of the four record bytes are joined, e.g. 0x88 and 0x9F give
            // 0x889F.
            int kanjiCode  = c[0];
            kanjiCode  <<= 8;
            kanjiCode  +=  c[1];
            return kanjiCode;
        }

        private string   locateBinaryAssembly() {
            Assembly assembly ;
            int      index;
            string   path,
                     answer;
            
            assembly =  System.Reflection.Assembly.GetExecutingAssembly();
            path     =  assembly.Location;
            // If the path has no backslash, LastIndexOf gives -1, index becomes 0, and the bare
            // file name is returned.
            index    =  path.LastIndexOf(YEN);
            index    ++;
            answer   =  path.Substring(0,index) + SJIS_EUC_BIN;
            return answer;
        }

        /// <summary>
        /// Slot index*3+place; for 0x889F with place 1 this is 0x889F*3+1 = 104926.
        /// </summary>
        private void populated(int index,int place,byte c) {
            try {
                int       offset;
                offset  = index*EUC_KANJI_SIZE_1+place;
                sparse[offset] = c;
            } catch(IndexOutOfRangeException e) {
            Error.handler(e.ToString());
            }
        }// populated

        /*------------------------------------------------------------------*
         * public methods                                                   *
         *------------------------------------------------------------------*/
        public bool setting(bool whichTable) { 
            byte[]      record       = new byte[DOUBLE_KANJI];
            CommandPath commandPath  = new CommandPath();
            int         kanjiCode;
            string      fullBinPath  = commandPath.pathName(SJIS_EUC_BIN),
                        workFile     = C_SJIS_EUC_BIN;
            string[]    bins ={ 
                                ""
                               ,""
                               ,""
                               ,""
                              };
            bins[0] =  C_SJIS_EUC_BIN;
            bins[1] =  SJIS_EUC_BIN;
            bins[2] =  fullBinPath; 
            bins[3] =  locateBinaryAssembly();
            // The first candidate that opens is used, and -w (whichTable) prints its name. Each
            // failed candidate overwrites error.txt, so the log may hold a failure even when a
            // later candidate succeeded.
            for (int i=0; i<=3; i++) {
                try {
                    Stream    checker;
                    checker   =  File.OpenRead(bins[i]);
                    workFile  =  bins[i];
                    checker.Close();
                    if (whichTable) {
                        Console.WriteLine(workFile +
                            " is primarily accessible to Diyo.");
                    }
                } catch (Exception e) {
                    Error.handler(e.ToString()); 
                    if (i==3) {
                        Console.Error.WriteLine(SJIS_EUC_BIN);
                        return false;
                    }
                    continue;
                }
                break;
            }
            {
                Stream     workingStream;
                workingStream  =  File.OpenRead(workFile);
                for(int i=1; i<=RECORD_COUNT; i++) {
                    // Records are read in file order, and the first FIRST_KANJI - 1 (158) of them
                    // carry a single-byte code in byte 0.
                    workingStream.Read(record,0,DOUBLE_KANJI);
                    // Single-byte records store only their first EUC-JP byte.
                    if (i<FIRST_KANJI) {
                            kanjiCode =  record[0];
                            // For example, a record whose first byte is 0x41 stores its EUC-JP
                            // byte at offset 0x41*3 = 195.
                            populated(kanjiCode,0,record[2]);
                    } else {
                        // For code 0x889F, the two EUC-JP bytes go to offsets 104925 and 104926.
                        populated(inverted(record), 0, record[2]);
                        populated(inverted(record), 1, record[3]);
                    }
                }
                workingStream.Close();
            }
            // Out-of-range codes are only logged, so once a table file has been found the result
            // is true.
            return true;
        } //setting

        public void clear () {
            int    i;
            // After clearing, working returns zero for every code, just as it does for a code that
            // was never loaded.
            for(i=0;i<sparse.Length;i++) {
                sparse[i] = 0;
            }
        }//clear

        /*------------------------------------------------------------------*
         * constructor                                                      *
         *------------------------------------------------------------------*/
        public SparseEUC() {
            // 193764 bytes hold three slots for each code up to 64587 (0xFC4B).
            size      = 193764;
            sparse    = new byte[size];
        }

        /// <summary>
        /// Returns ERROR_CODE 255 for an index outside the map; unloaded codes read as zero.
        /// </summary>
        public  byte working(int index, int place) {
            int     offset;
            byte    value = 0;
            // The highest valid offset is 64587*3+2 = 193763; anything larger, or any offset from
            // a negative index, is caught below.
            offset   =   index * EUC_KANJI_SIZE_1 + place;
            try {
                value    =   sparse[offset];
            } catch(IndexOutOfRangeException e) {
                Error.handler(e.ToString());
                // The failing offset is printed in hexadecimal to standard output, not to the
                // error stream.
                Console.WriteLine(offset.ToString("X4"));
                value = ERROR_CODE;
            }
            return value;
        }// working
    }//class SparseEUC

}
