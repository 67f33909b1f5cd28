/*
 * Splits a code page 932 line into fields by one separator, copying double-byte characters whole
 * and tracking quotes so that a separator between quotes stays inside its field. The constructors
 * only store the line, separator, field limit and per-field flags. The split itself happens later,
 * when smashed_to_pieces, fieldsList or unite is called, and each of those reparses the line from
 * the start and refills fields_list from slot 0. beginning, field and pieces then read what the
 * last split stored. CommandPath uses it to split Path on ';' and append '\' and a file name to
 * each directory.
 */
using System.Text;

namespace Hanzen {
    /// <summary>
    /// Splits a line into fields by one separator, honouring double quotes, and keeps only the
    /// fields whose flag is set.
    /// </summary>
    class                Dividing {
        const   char     QUOTE       = '"';
        const   char     SET         = '1';
        /// <summary>
        /// Default field limit for the constructors without f; it sizes fields_list and selected
        /// and caps how many fields a split reads.
        /// </summary>
        const   int      FIELD_COUNT = 3000;
        const   int      ERROR_CODE  = 1;
        /// <summary>
        /// Only affects separators met inside quotes: when true they are dropped from the field,
        /// while separators outside quotes always end the field.
        /// </summary>
        bool             removeSeparators;
        /// <summary>
        /// Flags are indexed from 1, so the array has fieldCount+1 entries and slot 0 is unused.
        /// </summary>
        bool []          selected;
        /// <summary>
        /// buffer holds the encoded line, os collects the bytes of the current field, and om is an
        /// exact-size copy of those bytes for decoding; all three are replaced on each split.
        /// </summary>
        byte []          buffer;
        byte []          om;
        byte []          os;
        char             separator;
        int              fieldCount;
        string           line;
        /// <summary>
        /// Kept fields are packed from slot 0, with no gaps for unkept ones; only the first count
        /// returned by the last split is current, and later slots keep older values or null.
        /// </summary>
        string[]         fields_list;

        /// <summary>
        /// Builds one '1' per field so that every field is kept by default.
        /// </summary>
        string supplyingBits(int fieldCount) {
            StringBuilder bits     = new StringBuilder();
            for(int i = 0; i < fieldCount; i++) {
               bits.Append(SET);
            }
            return bits.ToString();
        }

        /// <summary>
        /// The four constructors without bits differ only in the field limit and removeSeparators;
        /// each builds an all-'1' string and so keeps every field.
        /// </summary>
        public Dividing(string l, char s) {
            fieldCount                     = FIELD_COUNT;  
            fields_list                    = new string[fieldCount];  
            line                           = l;
            removeSeparators               = false;
            selected                       = new bool[fieldCount + 1];
            separator                      = s;
            char c;
            string bits = supplyingBits(fieldCount);
            for(int i = 0; i < fieldCount; i++) {
                c = bits[i];
                // bits[i] sets the flag of field i+1, so the first character governs field 1.
                selected[i + 1] = (SET == c? true : false);
            }
        }
        public Dividing(string l, char s, bool r) {
            fieldCount                     = FIELD_COUNT;  
            fields_list                    = new string[fieldCount];  
            line                           = l;
            removeSeparators               = r;
            selected                       = new bool[fieldCount + 1];
            separator                      = s;
            char c;
            string bits = supplyingBits(fieldCount);
            for(int i = 0; i < fieldCount; i++) {
                c = bits[i];
                selected[i + 1] = (SET == c? true : false);
            }
        }
        public Dividing(string l, int f, char s) {
            fieldCount                     = f;  
            fields_list                    = new string[fieldCount];  
            line                           = l;
            removeSeparators               = false;
            selected                       = new bool[fieldCount + 1];
            separator                      = s;
            char c;
            string bits = supplyingBits(fieldCount);
            for(int i = 0; i < fieldCount; i++) {
                c = bits[i];
                selected[i + 1] = (SET == c? true : false);
            }
        }
        public Dividing(string l, int f, char s, bool r) {
            fieldCount                     = f;  
            fields_list                    = new string[fieldCount];  
            line                           = l;
            removeSeparators               = r;
            selected                       = new bool[fieldCount + 1];
            separator                      = s;
            char c;
            string bits = supplyingBits(fieldCount);
            for(int i = 0; i < fieldCount; i++) {
                c = bits[i];
                selected[i + 1] = (SET == c? true : false);
            }
        }


        /// <summary>
        /// The bits string must be at least f characters long; a '1' keeps that field.
        /// </summary>
        public Dividing(string l, string bits, int f, char s) {
            fieldCount                     = f;  
            fields_list                    = new string[fieldCount];  
            line                           = l;
            removeSeparators               = false;
            selected                       = new bool[fieldCount + 1];
            separator                      = s;
            {
                char c;
                for(int i = 0; i < fieldCount; i++) {
                    // Any character other than '1' clears the flag; that field is still counted,
                    // but its bytes are not stored.
                    c = bits[i];
                    selected[i + 1] = (SET == c? true : false);
                }
            }
        }
        public Dividing(string l, string bits, int f, char s, bool r) {
            fieldCount                     = f;  
            fields_list                    = new string[fieldCount];  
            line                           = l;
            removeSeparators               = r;
            selected                       = new bool[fieldCount + 1];
            separator                      = s;
            {
                char c;
                for(int i = 0; i < fieldCount; i++) {
                    c = bits[i];
                    selected[i + 1] = (SET == c? true : false);
                }
            }
        }

        /// <summary>
        /// Works on the code page 932 bytes; a separator inside quotes stays in the field, and the
        /// quotes themselves are kept.
        /// </summary>
        public int smashed_to_pieces() {
            bool insideQuote               = false;
            int  fieldNumber               = 1;
            int  byteCount                 = 0;
            int  index                     = 0; 
            // os is as long as the whole line, since one field can never hold more bytes than the
            // line.
            int  buffer_bytes              = 
                  Encoding.GetEncoding(932).GetByteCount(line);
            buffer                         = 
                     Encoding.GetEncoding(932).GetBytes(line);
            os     = new byte[buffer_bytes];
            { char     c;
              for(int i = 0; i < buffer_bytes; i++) {
                // A double-byte character is copied whole, so its second byte is never taken for
                // the quote or the separator.
                if(((0x81 <= buffer[i] && buffer[i] <= 0x9F) || (0xE0 <= buffer[i] && buffer[i] <= 0xFC)) && i + 1 < buffer_bytes) {
                    if(selected[fieldNumber] == true) {
                        os[byteCount++] = buffer[i];
                        os[byteCount++] = buffer[i + 1];
                    }
                    i++;
                    continue;
                }
                // A lead byte in the last position falls through to here as a single byte. The
                // byte is compared as a char, so only a separator below 256 can ever match.
                c                          = (char)buffer[i];
                // Inside quotes only another quote changes state; every other byte, separator
                // included, stays with the current field.
                if(insideQuote) {
                    if(QUOTE == c) {
                        insideQuote        = false;
                        if(selected[fieldNumber] == true) {
                            os[byteCount++] = buffer[i]; 
                        }
                    } else  if(separator == c) {
                        if(!removeSeparators &&
                                  selected[fieldNumber] == true) {
                            os[byteCount++] = buffer[i]; 
                        }
                    } else if(selected[fieldNumber] == true) {
                        os[byteCount++] = buffer[i]; 
                    }
                } else if(QUOTE == c) {
                     insideQuote           = true;
                     if(selected[fieldNumber] == true) {
                            os[byteCount++] = buffer[i]; 
                     }
                } else if(separator == c) {
                        // Worked case: line "a;b;c" with bits "101" and separator ';' stores "a"
                        // in slot 0, skips "b" while still counting it, and stores "c" at the end
                        // in slot 1, returning 2.
                        if(selected[fieldNumber] == true) {
                            // An empty middle field, as in "a;;b", is still stored here as an
                            // empty string, unlike an empty last field.
                            om  = new byte[byteCount];
                                 for(int j = 0; j < byteCount; j++) {
                                   om[j]   = os[j];
                                 }
                            fields_list[index++]      = 
                               Encoding.GetEncoding(932).GetString(om);
                        }
                        // byteCount is reset for unkept fields too, though nothing was added for
                        // them.
                        byteCount   = 0;
                        fieldNumber++;
                        // Stops once fieldCount fields are passed; the rest of the line is
                        // ignored.
                        if(fieldNumber > fieldCount) {
                            break;
                        }
                } else {
                        if(selected[fieldNumber] == true) {
                            os[byteCount++] = buffer[i]; 
                        }
                }
            }}
            // The last field is added only if non-empty, so a trailing separator adds no empty
            // field.
            if(byteCount > 0) {
                if(selected[fieldNumber] == true) {
                    om  = new byte[byteCount];
                    for(int j = 0; j < byteCount; j++) {
                        om[j]      = os[j];
                    }
                    fields_list[index++] = 
                        Encoding.GetEncoding(932).GetString(om);
                }
            }
            // index counts stored fields, not fields read, so it can be lower than the number of
            // separators plus one.
            return index;
        }

        public int fieldsList() {
               return smashed_to_pieces();
        }

        /// <summary>
        /// Adds bond and extra to each kept field; with 'a;b', '\\' and "x" it gives "a\x" and
        /// "b\x".
        /// </summary>
        public int fieldsList(string extra, char bond) {
            // Because the split refills the slots from line each time, a second call appends bond
            // and extra once, not twice.
            int c             = smashed_to_pieces();
            StringBuilder      s;
            s                 = new StringBuilder();
            int i = 0;
            for(; i < fields_list.Length; i++) {
                // Stops after the c-th field, and touches no slot when c is 0.
                if(i >= c) break;
                s.Clear();
                s.Append(fields_list[i]);
                s.Append(bond);
                s.Append(extra);
                fields_list[i]  = s.ToString();
            }
            return c;
        }
 
        /// <summary>
        /// Reads slot 0 from the last split; before any split it is null.
        /// </summary>
        public string beginning() {
            return fields_list[0];
        }

        /// <summary>
        /// index is not checked against the last count, so a slot past it returns an older value or
        /// null, and one past the array throws.
        /// </summary>
        public string field(int index) {
            return fields_list[index]; 
        }

        /// <summary>
        /// Joins kept fields, leaving a separator after each one, including the last.
        /// </summary>
        public string unite() {
            // For "a;b" with ';' this gives "a;b;"; with no stored fields it gives an empty
            // string.
            int c             = smashed_to_pieces();
            StringBuilder     united;
            united            = new StringBuilder();
            int i = 0;
            for(; i < fields_list.Length; i++) {
                if(i >= c) break;
                united.Append(fields_list[i]);
                united.Append(separator);
            }
            return united.ToString();
        }

        /// <summary>
        /// Returns the array itself, not a copy, with as many slots as the field limit; only the
        /// first count from the last split is current.
        /// </summary>
        public string[] pieces() {
            return fields_list;
        }
    }
}
