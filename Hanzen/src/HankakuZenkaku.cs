/*
 * Rewrites a byte file. Each byte from 0xa1 to 0xdd becomes two bytes from a SparseKana table, a
 * 0xde or 0xdf mark is merged into the kana just written when the table allows, and other lead
 * bytes pass through with their trail byte. The constructor sizes both buffers from the input
 * length. reading converts into os, writes it to a temporary file and copies that to the requested
 * name through renameBinaryFile.
 */
using System;
using System.IO;


namespace Hanzen {
    class                 HankakuZenkaku {
        const int         BLOCK_SIZE = 1024;
        const int         ERROR_CODE = 1;
        const int         HA_HI_HU_HE_HO = 0x0000000f;
        const int         KANA_DAKUTEN = 0xde;
        const int         KANA_HANDAKUTEN = 0xdf;
        const int         KANA_KUTEN = 0xa1;
        const int         ZENKAKU_SIZE = 2;
        const long        FILE_ERROR = -1;
        const string      TEMPORARY_BINARY = "binary.tmp";
        byte[]            buffer;
        byte[]            os;
        int               bufferSize;
        string            fileName;

        /// <summary>
        /// Copies the temporary file over binaryName in 1024-byte blocks, then deletes it. On an
        /// IOException it logs the error and returns false, and the temporary file may remain.
        /// </summary>
        bool renameBinaryFile(string binaryName) {
            bool  result = true;
            byte[] buffer = new byte[BLOCK_SIZE];
            if(File.Exists(binaryName)) {
                File.Delete(binaryName);
            }
            try {
                using Stream s = File.OpenRead(TEMPORARY_BINARY);
                int i;
                using Stream ss = File.OpenWrite(binaryName);
                while(0 < (i = s.Read(buffer, 0, BLOCK_SIZE)))
                    ss.Write(buffer, 0, i);
                // Both streams are closed before the using disposal at the end of the block, so
                // the temporary file is no longer open when it is deleted.
                s.Close();
                ss.Close();
                File.Delete(TEMPORARY_BINARY);
            } catch(IOException  i_o_exception) {
                Console.Error.WriteLine(TEMPORARY_BINARY);
                Error.handler(i_o_exception.ToString());
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Joins the two bytes high-first and reports whether the value matches an entry at or
        /// after index beginning. With 0, all 20 entries count; with HA_HI_HU_HE_HO (15), only the
        /// last five do.
        /// </summary>
        bool seion(int beginning, byte first_byte, byte second_byte) {
            bool is_Seion = false;
            byte[] buffer = new byte[ZENKAKU_SIZE];
            buffer[0] = first_byte;
            buffer[1] = second_byte;
            int[] kana = 
               {0x834a, 0x834c, 0x834e, 0x8350, 0x8352, 0x8354, 0x8356, 
                0x8358, 0x835a, 0x835c, 0x835e, 0x8360, 0x8363, 0x8365,
                0x8367, 0x836e, 0x8371, 0x8374, 0x8377, 0x837a};
            int  inverted_value = inverted(buffer);
            for(int i = beginning; i < kana.Length; i++) {
                if(kana[i] == inverted_value) {
                    is_Seion = true;
                    break;
                }
            }
            return is_Seion;
        }

        /// <summary>
        /// Joins two bytes high-first, so {0x83, 0x4a} gives 0x834a.
        /// </summary>
        int  inverted(byte[] buffer) {
            int  n = buffer[0];
                 n <<= 8;
                 n += buffer[1];
            return  n;
        }

        /// <summary>
        /// Returns 0 on success and 1 if the table cannot be loaded or a file step fails.
        /// whichTable only makes SparseKana report which table file it opened.
        /// </summary>
        public int reading(string binaryName, bool whichTable) {
            bool           next          = false;
            byte           ku            = 0x40;
            int            k             = 0x40;
            int            status        = 0;
            int            hindmost      = 0;
            int            read_value    = 0;
            int            previous      = 0xb6;
            SparseKana     kana          = new SparseKana();
            if(!kana.setting(whichTable)) {
                Console.Error.WriteLine("s->setting(whichTable)");
                return ERROR_CODE;
            }
            if(File.Exists(TEMPORARY_BINARY)) {
                File.Delete(TEMPORARY_BINARY);
            }
            try {
                using Stream  instream = File.OpenRead(fileName);
                using Stream  outstream = 
                           File.OpenWrite(TEMPORARY_BINARY);
                read_value = instream.Read(buffer, 0, bufferSize);
                // os cannot overflow, since it holds twice the input length. A table kana turns
                // one byte into two, a pair stays two bytes, other bytes stay one and a merged
                // mark adds none.
                for(int i = 0; i < read_value; i++) {
                    k = buffer[i];
                    // next means the previous byte was a lead byte held in ku, so this byte is its
                    // trail and the pair is copied unchanged.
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
                            // previous keeps the table key of the kana just written, so a
                            // following mark can find its combined form.
                            previous = k;
                        } else {
                            if(KANA_DAKUTEN == k) {
                                // Steps back over the last kana and merges the mark only if that
                                // kana came from the half-width kana before the mark and can take
                                // it; otherwise the mark is dropped and the output is restored.
                                hindmost -= ZENKAKU_SIZE;
                                // For example, a mark first in the file takes hindmost to -2. The
                                // test fails and hindmost returns to 0, which drops the mark.
                                if(hindmost >= 0 && seion(0, os[hindmost], 
                                            os[hindmost + 1]) &&
                                   os[hindmost] == kana.working(previous, 0) &&
                                   os[hindmost + 1] == kana.working(previous, 1)) {
                                    os[hindmost] = 
                                       kana.dakuten(previous, 0);
                                    os[hindmost + 1] = 
                                       kana.dakuten(previous, 1);
                                    hindmost += ZENKAKU_SIZE;
                                } else {
                                    hindmost += ZENKAKU_SIZE;
                                }
                            } else if(KANA_HANDAKUTEN == k) {
                                // Works like the dakuten case, except that seion starts at index
                                // 15, so only the last five entries accept this mark; the result
                                // comes from the handakuten region.
                                hindmost -= ZENKAKU_SIZE;
                                if(hindmost >= 0 && seion(HA_HI_HU_HE_HO, os[hindmost], 
                                            os[hindmost + 1]) &&
                                   os[hindmost] == kana.working(previous, 0) &&
                                   os[hindmost + 1] == kana.working(previous, 1)) {
                                    os[hindmost] = 
                                        kana.handakuten(previous, 0);
                                    os[hindmost + 1] = 
                                        kana.handakuten(previous, 1);
                                    hindmost += ZENKAKU_SIZE;
                                } else {
                                    hindmost += ZENKAKU_SIZE;
                                }
                            } else {
                                // Any other byte from 0x81 to 0xa0 or 0xe0 to 0xfc is held as the
                                // first byte of a pair.
                                ku = buffer[i];
                                next = true;
                            }
                        }
                    } else {
                        // Bytes below 0x81 and from 0xfd upward are copied as single bytes.
                        os[hindmost++] = buffer[i];
                    }
                }
                outstream.Write(os, 0, hindmost);
                // Closing here makes the temporary file complete and releases it before
                // renameBinaryFile reads and deletes it.
                instream.Close();
                outstream.Close();
                if(!renameBinaryFile(binaryName)) {
                    status = ERROR_CODE;
                }
            } catch(IOException i_o_exception) {
                Error.handler(i_o_exception.ToString());
                Console.Error.WriteLine(fileName);
                status = ERROR_CODE;
            }
            return status;
        }

        /// <summary>
        /// Returns the input length in bytes, or -1 after logging an IOException.
        /// </summary>
        public long fileSize() {
            long file_size = FILE_ERROR;
            try {
                FileStream fs = new FileStream(fileName, 
                    FileMode.Open, FileAccess.Read);
                file_size    = fs.Length;
                fs.Close();
            } catch(IOException i_o_exception) {
                Console.Error.WriteLine(fileName);
                Error.handler(i_o_exception.ToString());
            }
            return file_size;
        }

        public HankakuZenkaku(string f) {
            fileName = f;
            bufferSize = (int)fileSize();
            // A missing input yields -1, which is clamped to 0 so the arrays can still be made;
            // reading then fails on opening the file and returns 1.
            if(bufferSize < 0) {
                bufferSize = 0;
            }
            buffer = new byte[bufferSize];
            os     = new byte[bufferSize * ZENKAKU_SIZE];
        }
    }
}
