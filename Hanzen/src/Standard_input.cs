/*
 * Filters standard input to standard output as code page 932 bytes, one line at a time. Each byte
 * from KANA_KUTEN up to just below KANA_DAKUTEN becomes the two bytes that SparseKana.working
 * gives for it. The two mark bytes rework the pair just written, two-byte characters pass through,
 * and other bytes are copied. The table is chosen by whichTable through SparseKana.setting before
 * any input is read.
 */
using System;
using System.IO;
using System.Text;

namespace Hanzen {
    class              Standard_input {
        const int    ASCII_SIZE = 1;
        const int    ERROR_CODE = 1;
        const int    KANA_DAKUTEN = 0xde;
        const int    KANA_HANDAKUTEN = 0xdf;
        const int    KANA_KUTEN = 0xa1;
        const int    KANJI_SIZE = 2;
        const int    KATAKANA_SIZE = 1;
        const int    NEW_LINE_SIZE = 2;
        const int    ZENKAKU_SIZE = 2;
        const string NEW_LINE = "\r\n";

        /// <summary>
        /// Converts stdin line by line, writing CRLF after each; a mark is merged into the
        /// half-width kana just before it when that kana has a form with the mark, and dropped
        /// otherwise.
        /// </summary>
        public int standard_input_output(bool whichTable) {
            bool     next         = false;
            byte[]   buffer;
            byte[]   os;
            byte     ku            = 0x40;
            Encoding sjis         = 
                  Encoding.GetEncoding(932);
            int      k             = 0x40;
            int      size;
            int      read_value;
            int      hindmost      = 0;
            int      status        = 0;
            // previous holds the last kana byte converted and is not reset per line; the mark
            // branches look up its pairs.
            int      previous      = 0xb6;
            Stream   stdout        = Console.OpenStandardOutput();
            string   line;
            SparseKana  kana       = new SparseKana();
            // If the table cannot be set up, it returns 1 without reading any input.
            if(!kana.setting(whichTable)) {
                Console.Error.WriteLine("s->setting(whichTable)");
                return ERROR_CODE;
            }
            while(true) {
                line           =  Console.ReadLine();
                if(null == line) {
                    break;
                }
                buffer        = sjis.GetBytes(line);
                // read_value equals the length of buffer, since both come from the same line.
                read_value     = sjis.GetByteCount(line);
                // Worst case every byte doubles, plus two bytes for the line end.
                size          = read_value * 2 + NEW_LINE_SIZE;
                os            = new byte[size];
                hindmost       = 0;
                for(int i = 0; i < read_value; i++) {
                    k = buffer[i];
                    // A two-byte character split across lines takes the next line's first byte as
                    // its trail byte.
                    if(next) {
                        os[hindmost]  = ku;
                        os[hindmost+1] = buffer[i];
                        hindmost += ZENKAKU_SIZE;
                        next = false;
                    } else if( 0x81 <= k && k <= 0xfc) {
                        if(KANA_KUTEN <= k && k < KANA_DAKUTEN) {
                            os[hindmost]   = kana.working(k, 0);
                            os[hindmost+1] = kana.working(k, 1);
                            hindmost += ZENKAKU_SIZE;
                            previous = k;
                        } else if(KANA_DAKUTEN == k) {
                                // Steps back over the last pair and rewrites it only if it still
                                // equals the converted pair of previous and the table has a marked
                                // form. Either way hindmost is restored, so the mark byte writes
                                // nothing. At the start of a line hindmost becomes -2, the test
                                // fails, and the mark is dropped.
                                hindmost   -= ZENKAKU_SIZE;
                                if(hindmost >= 0 &&
                                   os[hindmost] == kana.working(previous, 0) &&
                                   os[hindmost + 1] == kana.working(previous, 1) &&
                                   0 != kana.dakuten(previous, 0)) {
                                os[hindmost] = 
                                   kana.dakuten(previous, 0);
                                os[hindmost + 1] = 
                                   kana.dakuten(previous, 1);
                                }
                                hindmost += ZENKAKU_SIZE;
                        } else if(KANA_HANDAKUTEN == k) {
                                // Same steps as the dakuten branch, using the handakuten table.
                                hindmost   -= ZENKAKU_SIZE;
                                if(hindmost >= 0 &&
                                   os[hindmost] == kana.working(previous, 0) &&
                                   os[hindmost + 1] == kana.working(previous, 1) &&
                                   0 != kana.handakuten(previous, 0)) {
                                os[hindmost] = 
                                    kana.handakuten(previous, 0);
                                os[hindmost + 1] = 
                                    kana.handakuten(previous, 1);
                                }
                                hindmost += ZENKAKU_SIZE;
                        } else {
                                // Bytes from 0x81 to 0xFC outside the kana range, such as 0xA0 or
                                // 0xE0 and up, are held as a lead byte and written only with the
                                // next byte.
                                ku = buffer[i];
                                next = true;
                        }
                    } else {
                        // Bytes below 0x81 and from 0xFD up are copied as single bytes.
                        os[hindmost++] = buffer[i];
                    }
                }
                // CRLF is written after every line, including a last line that had no line end.
                os[hindmost++] = 0x0d;
                os[hindmost++] = 0x0a;
                stdout.Write(os, 0, hindmost);
            }
            // status is never changed, so reaching the end of input returns 0.
            return status;
        }
    }
}
