/*
 * Splits one line of text into fields at a separator character. It works on the line's code page
 * 932 bytes, so the second byte of a double-byte character is never taken for a separator or a
 * quote. A separator inside double quotes does not split, and the quotes stay in the field. The
 * constructors fix the separator, the field limit, whether quoted separators are dropped and which
 * fields are kept. smashed_to_pieces does the split into fields_list, and the other public methods
 * read that list or rework it.
 */
using System.Text;
using System.Linq;


namespace Diyo {
    class Dividing {
        private const char 
            QUOTE       = '"',
            SET         = '1';
        private const int
            FIELD_COUNT = 3000,
            ERROR_CODE  = 1;
        
        /// <summary>
        /// When true, separators inside quotes are left out of the field instead of being copied.
        /// </summary>
        private bool                    removeSeparators;
        /// <summary>
        /// Indexed from 1 by field number, so it has one slot more than the field limit; slot 0 is
        /// never set.
        /// </summary>
        private bool[]                  selected;
        /// <summary>
        /// buffer holds the line's bytes, os collects the current field's bytes, and om is the
        /// exact-size copy that is turned back into a string.
        /// </summary>
        private byte[]                  buffer,
                                        om, 
                                        os;
        private char                    separator;
        /// <summary>
        /// Upper bound on how many fields one split stores; scanning stops once it is passed.
        /// </summary>
        private int                     fieldCount;
        private string                  line;
        /// <summary>
        /// Filled from index 0 by each split; slots past the returned count keep null or values
        /// from an earlier split.
        /// </summary>
        private string[]                fields_list;

        /*--------------------------------------------------------------*
         * private methods                                              *
         *--------------------------------------------------------------*/

        private string supplyingBits(int fieldCount) 
        {
            // Builds a string of fieldCount '1' characters, so the constructors without a bits
            // argument select every field.
            StringBuilder accumulate   =  new  StringBuilder();
            
            for (int i=0;i<fieldCount;i++) {
                accumulate.Append(SET);
            }
            
            return accumulate.ToString();
        }

        /*--------------------------------------------------------------*
         * constructors                                                 *
         *--------------------------------------------------------------*/
        
        public Dividing(string l, 
                        char   s) 
        {
            fieldCount                 =   FIELD_COUNT;
            fields_list                =   new string[fieldCount];
            line                       =   l;
            removeSeparators           =   false;
            selected                   =   new bool[fieldCount+1];
            separator                  =   s;
            char   symbol;
            string bits                =   supplyingBits(fieldCount);
                
            // Field i+1 is selected when character i of bits is '1'; any other character leaves
            // that field out.
            for (int i=0;i<fieldCount;i++) {
                symbol                 =   bits[i];
                selected[i+1]          =   ((symbol==SET) ? true : false);
            }
        }
        
        
        public Dividing(string l, 
                        char   s,
                        bool   r) 
        {
            fieldCount                 =   FIELD_COUNT;
            fields_list                =   new string[fieldCount];
            line                       =   l;
            removeSeparators           =   r;
            selected                   =   new bool[fieldCount+1];
            separator                  =   s;
            char   symbol;
            string bits                =   supplyingBits(fieldCount);
                
            for (int i=0;i<fieldCount;i++) {
                symbol                 =   bits[i];
                selected[i+1]          =   ((symbol==SET) ? true : false);
            }
        }
        
        /// <summary>
        /// f replaces the default limit of FIELD_COUNT fields.
        /// </summary>
        public Dividing(string l,
                        int    f,
                        char   s)
        {
            fieldCount                 =   f;
            fields_list                =   new string[fieldCount];
            line                       =   l;
            removeSeparators           =   false;
            selected                   =   new bool[fieldCount+1];
            separator                  =   s;
            char   symbol;
            string bits                =   supplyingBits(fieldCount);
                
            for (int i=0;i<fieldCount;i++) {
                symbol                 =   bits[i];
                selected[i+1]          =   ((symbol==SET) ? true : false);
            }
        }

        public Dividing(string l,
                        int    f,
                        char   s,
                        bool   r)
        {
            fieldCount                 =   f;
            fields_list                =   new string[fieldCount];
            line                       =   l;
            removeSeparators           =   r;
            selected                   =   new bool[fieldCount+1];
            separator                  =   s;
            char   symbol;
            string bits                =   supplyingBits(fieldCount);
                
            for (int i=0;i<fieldCount;i++) {
                symbol                 =   bits[i];
                selected[i+1]          =   ((symbol==SET) ? true : false);
            }
        }
        /// <summary>
        /// bits must hold at least f characters, or indexing it fails. For example, bits "101" with
        /// f 3 keeps fields 1 and 3 and drops field 2, though field 2 still counts toward the
        /// limit.
        /// </summary>
        public Dividing(string l,
                        string bits,
                        int    f,
                        char   s)
        {
            fieldCount                 =   f;
            fields_list                =   new string[fieldCount];
            line                       =   l;
            removeSeparators           =   false;
            selected                   =   new bool[fieldCount+1];
            separator                  =   s;
            {
                char   symbol;
                for (int i=0;i<fieldCount;i++) {
                    symbol                 =   bits[i];
                    selected[i+1]          =   ((symbol==SET) ? true : false);
                }
            }
        }
        public Dividing(string l,
                        string bits,
                        int    f,
                        char   s,
                        bool   r)
        {
            fieldCount                 =   f;
            fields_list                =   new string[fieldCount];
            line                       =   l;
            removeSeparators           =   r;
            selected                   =   new bool[fieldCount+1];
            separator                  =   s;
            {
            char   symbol;
            for (int i=0;i<fieldCount;i++) {
                symbol                 =   bits[i];
                selected[i+1]          =   ((symbol==SET) ? true : false);
            }
            }
        }
        /// <summary>
        /// Splits line and returns how many fields were stored. With separator ';', the line
        /// a;"b;c";d gives a, "b;c" and d; with removeSeparators set, the middle field loses its
        /// semicolon and reads "bc", quotes included. An empty field between two separators is
        /// stored as an empty string, but an empty field after a final separator is not, so a;b;
        /// gives two fields.
        /// </summary>
        public int smashed_to_pieces() {
            bool             opquote    = false; /* Open quote ? */
            Encoding         sjis       = Encoding.GetEncoding(932);
            int              fieldNumber = 1,    /* field number */
                             byteCount  = 0,     /* field bytes  */
                             flIndex    = 0,     /* field index  */
                             length;
            
            length                      = sjis.GetByteCount(line);
            buffer                      = sjis.GetBytes(line);
            // A field can never be longer than the whole line, so os, sized to the line's byte
            // count, cannot overflow.
            os                          = new byte[length];
            {
                char   word;
                for (int j=0 ; j<length; j++) {
                    // A double-byte character is copied whole, so its second byte is never taken
                    // for the quote or the separator.
                    if (((0x81<=buffer[j] && buffer[j]<=0x9F) || (0xE0<=buffer[j] && buffer[j]<=0xFC)) && j+1<length) {
                        // A lead byte at the very end of the line fails the j+1 test and is
                        // handled below as a one-byte character.
                        if (selected[fieldNumber]) {
                            os[byteCount++] = buffer[j];
                            os[byteCount++] = buffer[j+1];
                        }
                        j++;
                        continue;
                    }
                    word = (char)buffer[j];
                    if (opquote) {
                        if (word == QUOTE) {
                            /* Closing word */
                            opquote              =  false;
                            if(selected[fieldNumber])
                                os[byteCount++]   = buffer[j];
                        } else {
                            if(word != separator) {
                                if (selected[fieldNumber])
                                    os[byteCount++] = buffer[j];
                            } else {
                                if (!removeSeparators && selected[fieldNumber])
                                    os[byteCount++] = buffer[j];
                            }
                        }
                    } else {
                        if (word == QUOTE) {
                            /* Opening word */
                            opquote             =  true;
                            if(selected[fieldNumber])
                                os[byteCount++]  = buffer[j];
                        } else {
                            if (word == separator) {
                                if (selected[fieldNumber]) {
                                    // om is sized to the field exactly, so GetString decodes no
                                    // leftover bytes from os.
                                    om                  =  new byte[byteCount];
                                    for (int k=0;k<byteCount;k++) {
                                        om[k]           =  os[k];
                                    }
                                    fields_list[flIndex++] = sjis.GetString(om);
                                }
                                // Unselected fields are skipped but still advance fieldNumber.
                                byteCount      =  0;
                                // fieldNumber starts at 1; once it passes fieldCount the rest of
                                // the line is ignored, which also keeps selected and fields_list
                                // within bounds.
                                if (++fieldNumber>fieldCount) break;
                            } else {
                                if (selected[fieldNumber])
                                    os[byteCount++]  = buffer[j];
                            } /* word */
                        } /* word */
                    }
                }
            }
            // Stores the field left over when the line ends without a separator. After the break
            // above, byteCount is 0, so this check stops before selected is indexed one past its
            // end.
            if (byteCount > 0 && selected[fieldNumber]) {
                om = new byte[byteCount];
                for (int k=0;k<byteCount;k++) {
                    om[k]              =  os[k];
                }
                fields_list[flIndex++] = sjis.GetString(om);
            }
            // flIndex counts stored fields only, so unselected fields make it smaller than the
            // number of fields seen.
            return flIndex;
        }
        public int fieldsList() {
            return smashed_to_pieces();
        }
        /// <summary>
        /// Splits again, then appends bond and extra to each stored field. For example, field
        /// C:\bin with bond '\\' and extra x.bin becomes C:\bin\x.bin. The count from the split
        /// limits the loop, so unfilled slots are left untouched.
        /// </summary>
        public int fieldsList(string extra, char bond) {
            int    fieldCount     = smashed_to_pieces();
            StringBuilder joined   = new StringBuilder();
            int          index = 0;
            foreach(string field in fields_list) {
                if (index >= fieldCount) break;
                joined    =  new StringBuilder();
                joined.Append(fields_list[index]);
                joined.Append(bond);
                joined.Append(extra);  
                fields_list[index++]    =  joined.ToString();
            }
            return fieldCount;
        }
        /// <summary>
        /// Before any split, this method and field return null; field throws when index lies
        /// outside the array.
        /// </summary>
        public string  beginning() {
            return fields_list[0];
        }
        public string field (int index) {
            return fields_list[index];
        }
        /// <summary>
        /// Splits again and rejoins the stored fields with a separator after each one, the last
        /// included, so a;b gives a;b; and an empty line gives an empty string.
        /// </summary>
        public  string unite() {
            int               fieldCount  =   smashed_to_pieces();
            StringBuilder     united      =   new StringBuilder();
            int               index   =   0;
            foreach(string field in fields_list) {
                if (index>=fieldCount) break;
                united.Append(fields_list[index++]);
                united.Append(separator);
            }
            return united.ToString();
        }
        /// <summary>
        /// Returns the whole array, including slots past the last split's count.
        /// </summary>
        public string[] pieces() {
            return fields_list;
        }
    }
}
