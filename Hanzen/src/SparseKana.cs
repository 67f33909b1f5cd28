/*
 * Holds a table that maps a one-byte key to two replacement bytes, in three regions: plain,
 * dakuten and handakuten. setting must load it from an 86-record file before working, dakuten or
 * handakuten are used. Each lookup turns key and place into an offset and, when that offset falls
 * outside the table, logs it and returns 0xff.
 */
using System;
using System.IO;
using System.Reflection;

namespace Hanzen {
    class       SparseKana {
         const bool    DAKUTEN         = false;
         const bool    HANDAKUTEN      = true;
         const byte    ERROR_CODE      = 0xff;
         const int     DAKUTEN_OFFSET  = 0x100;
         const int     FIRST_DAKUTEN   = 0x3e; /*  |62| */
         const int     FIRST_HANDAKUTEN= 0x52; /*  |82| */
         const int     HANDAKUTEN_OFFSET=0x200;
         const int     HANKAKU_ZENKAKU = 0x03;
         const int     KATAKANA_SIZE   = 0x01;
         const int     RECORD_COUNT    =   86;
         const int     YEN_SIZE        = 0x01;
         const int     ZENKAKU_SIZE    = 0x02;
         const int     ZENKAKU_SIZE_1  = 0x03;
         const string  C_HANZEN_TEXT   = "C:\\sjisEUCjpCS" +
                                         "\\Hankaku~Zenkaku_katakana.bin";
         const string   HANZEN_TEXT    = 
                                          "Hankaku~Zenkaku_katakana.bin";
         const string   YEN            = "\\";
         /// <summary>
         /// Each key owns three bytes at key * 3, and only the first two are filled. Plain keys sit
         /// at their own value, dakuten keys 0x100 higher and handakuten keys 0x200 higher.
         /// </summary>
         byte[]         sparse;
         int            size;

         /// <summary>
         /// For example, 0xb6 with DAKUTEN gives 0x1b6, the same slot that dakuten(0xb6, place)
         /// reads.
         /// </summary>
         int moved(byte c, bool handakuten) {int bias;
            bias   = 
                handakuten? HANDAKUTEN_OFFSET : DAKUTEN_OFFSET;
            return c + bias;
         }

         /// <summary>
         /// Keeps the assembly location up to and including its last backslash, then appends the
         /// table name. With no backslash the index becomes 0 and only the bare name is returned.
         /// </summary>
         string locateBinaryAssembly() {
             Assembly       assembly       = 
                                  Assembly.GetExecutingAssembly();
             int            index;
             string         location       = assembly.Location;
             index      = location.LastIndexOf(YEN);
             index++;
             return location.Substring(0, index)    +
                                                         HANZEN_TEXT;
         }

         /// <summary>
         /// An offset beyond the table is logged to error.txt and the byte is dropped.
         /// </summary>
         void populated(int index, int place, byte c) {
             try {
                 int offset = index * HANKAKU_ZENKAKU + place;
                 sparse[offset] = c;
             } catch(IndexOutOfRangeException out_of_range) {
                 Error.handler(out_of_range.ToString());
             }
         }
        
         /// <summary>
         /// Candidates are tried in this order: a fixed path on C:, the bare name in the working
         /// directory, the result of searching Path, then the copy beside the assembly. The first
         /// that opens is used.
         /// </summary>
         public bool setting(bool whichTable) {
             byte[] buffer = new byte[HANKAKU_ZENKAKU + 1];
             CommandPath            path            = new CommandPath();
             string                 pathCandidate   = path.
                                            pathName(HANZEN_TEXT);
             string                 fileName        = C_HANZEN_TEXT;
             string[]               candidates      = 
{ "", "", "", "",};
             candidates[0]                      =       C_HANZEN_TEXT;
             candidates[1]                      =        HANZEN_TEXT;
             candidates[2]                      =         pathCandidate;
             candidates[3]                      =    locateBinaryAssembly();
             for(int i = 0; i <= 3; i++) {
                try {
                    Stream trial      = File.OpenRead(candidates[i]);
                    fileName          = candidates[i];
                    trial.Close();
                    if(whichTable) {
                        Console.WriteLine(fileName +
                                          " is primarily accessible to Hanzen.");
                    }
                } catch(Exception e) {
                    Error.handler(e.ToString());
                    if(3 == i) {
                        Console.Error.WriteLine(HANZEN_TEXT);
                        return false;
                    }
                    continue;
                }
                break;
            }
            Stream s = File.OpenRead(fileName);
            // Each record is three bytes: the key, then its two replacement bytes. Records 1 to 61
            // fill plain slots, 62 to 81 the dakuten region and 82 to 86 the handakuten region,
            // per FIRST_DAKUTEN (62) and FIRST_HANDAKUTEN (82).
            for(int i =  1; i <= RECORD_COUNT; i++) {
                s.Read(buffer, 0, HANKAKU_ZENKAKU);
                if(FIRST_DAKUTEN > i) {
                       int parameter = buffer[0];
                       populated(parameter, 0, buffer[1]);
                       populated(parameter, 1, buffer[2]);
                } else if(FIRST_HANDAKUTEN <= i) {
                    populated(moved(buffer[0], HANDAKUTEN), 0, 
                       buffer[1]);
                    populated(moved(buffer[0], HANDAKUTEN), 1, 
                       buffer[2]);
                } else {
                    populated(moved(buffer[0], DAKUTEN), 0, 
                       buffer[1]);
                    populated(moved(buffer[0], DAKUTEN), 1, 
                       buffer[2]);
                }
            }
            s.Close();
            return true;
         }

         public void clear() {
             for(int i = 0; i < sparse.Length; i++) {
                 sparse[i] = 0;
             }
         }

         public SparseKana() {
             // (0xe0 + 0x200) * 3 gives 2208 bytes, so keys below 0xe0 fit in every region.
             size          = 
                 (0xe0 + HANDAKUTEN_OFFSET)*HANKAKU_ZENKAKU;
             sparse    = new byte[size];
         }

         /// <summary>
         /// A key never loaded into this region still reads 0.
         /// </summary>
         public byte dakuten(int index, int place) {
             int offset  = (index + DAKUTEN_OFFSET) * 
                                  HANKAKU_ZENKAKU + place;
             byte value     = 0;
             try {
                 value     = sparse[offset];
             } catch(IndexOutOfRangeException out_of_range) {
                 Error.handler(out_of_range.ToString());
                 // The offset prints in hex, so offset 2400 shows as 0960, and 0xff stands in for
                 // a table byte.
                 Console.WriteLine(string.Format("{0:X4}", offset));
                 value = ERROR_CODE;
             }
             return value;
         }

         public byte handakuten(int index, int place) {
             int offset  = (index + HANDAKUTEN_OFFSET) * 
                                  HANKAKU_ZENKAKU + place;
             byte value     = 0;
             try {
                 value     = sparse[offset];
             } catch(IndexOutOfRangeException out_of_range) {
                 Error.handler(out_of_range.ToString());
                 Console.WriteLine(string.Format("{0:X4}", offset));
                 value = ERROR_CODE;
             }
             return value;
         }

         public byte working(int index, int place) {
             int offset  = index * 
                                  HANKAKU_ZENKAKU + place;
             byte value     = 0;
             try {
                 value     = sparse[offset];
             } catch(IndexOutOfRangeException out_of_range) {
                 Error.handler(out_of_range.ToString());
                 Console.WriteLine(string.Format("{0:X4}", offset));
                 value = ERROR_CODE;
             }
             return value;
         }
    }
}
