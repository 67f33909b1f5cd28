namespace  Dayu{
  using System;
  using System.Text;
  using System.IO;

  /// <summary>
  /// Filters standard input to standard output through the substitution table, always ending each
  /// line with CR LF.
  /// </summary>
  class Standard_input{
// primary constants
    const int     ASCII_SIZE = 1;
    const int     ERROR_CODE = 1;
    const int     KANA_HANDAKUTEN = 223;
    const int     KANA_KUTEN = 161;
    const int     KANJI_SIZE = 2;
    const int     KATAKANA_SIZE = 1;
    const int     NEW_LINE_SIZE = 2;
    const string  NEW_LINE = "\r\n";

    /// <summary>
    /// Packs two bytes into one big-endian index, e.g. 0x88 and 0x9F give 0x889F.
    /// </summary>
    int inverted(byte[] c){
      int d;

      d = c[0];
      d = d << 8;
      d = d + c[1];
      return d;
      }// end method

public int standard_input_output(bool whichTable){
  bool kanji_flag = false;
  byte kana_character;
  byte kanji_1st = 0x40;
// primary variables
  byte[] kanji = new byte[KANJI_SIZE];
  byte[] id_bytes;
  byte[] out_bytes;
  Encoding shiftJis;
  int byte_count;
  int error_check = 0;
  int i;
  int out_byte_count;
  int out_line;
  Stream stdOut;
  string line;
  SparseSJIS table;

// GetBytes and GetByteCount must use the same encoding so byte_count matches id_bytes.Length.
shiftJis = Encoding.GetEncoding("shift_jis");
stdOut = Console.OpenStandardOutput();
table = new SparseSJIS();
// The table must load before any line is read; otherwise nothing is written and the exit code is
// 1.
if(!table.setting(whichTable)){
  Console.Error.WriteLine("s->setting(whichTable)");
  return ERROR_CODE;
}//====

while(true){
  line = Console.ReadLine();
  if(line == null)break;

  id_bytes = shiftJis.GetBytes(line);
  byte_count = shiftJis.GetByteCount(line);
  // Two extra bytes are reserved for the CR LF appended after the loop, e.g. 10 bytes of text give
  // a 12-byte buffer.
  out_line = byte_count + NEW_LINE_SIZE;
  out_bytes = new byte[out_line];
  out_byte_count = 0;
  for(i=0;i<byte_count;i++){

// get an instance from a string field
  kana_character = id_bytes[i];
  // kanji_flag carries a pending lead byte into the next iteration, so the second byte is looked
  // up together with it.
  if(kanji_flag){
// working with a double byte character
    kanji[0] = kanji_1st;
    kanji[1] = id_bytes[i];

// substitute the legacy code for the normal code which was set by a programmer
  // first byte
    out_bytes[out_byte_count]       = table.working(inverted(kanji),0);
  // second byte
    out_bytes[out_byte_count + KATAKANA_SIZE]
    = table.working(inverted(kanji),1);

    // A double-byte character writes two table bytes, both taken from the same three-byte record.
    out_byte_count += KANJI_SIZE;
    kanji_flag = false;
    continue;
  }// end if

// Bytes 0x81 to 0xFC are either half-width katakana or the lead byte of a double-byte character.
if((0x81 <= kana_character) && (kana_character <= 0xFC)){
// if a leading byte appers according to Microsoft "Shift JIS" 
//
//    .................  Shift_JIS character code.  ...................
//
//       first byte      second byte    first byte JIS    second byte JIS
//------+--------------+--------------+-----------------+-----------------
//  SB  |        81-9F |             - |              E1 | - : Not applicable
//      |        E0-FC |             - |              EF |
//------+--------------+--------------+-----------------+-----------------
//  DB  |        81-9F |        40-4E |              E1 |              22
//      |              |        50-7E |                 |              2E-3E
//      |              |        80-9E |                 |              3F-5D
//      |              |        9F-FC |                 |              5E-7E
//      |        E0-FC |        40-4E |              EF |              22
//      |              |        50-7E |                 |              2E-3E
//      |              |        80-9E |                 |              3F-5D
//      |              |        9F-FC |                 |              5E-7E
//------+--------------+--------------+-----------------+-----------------
//                          ....  extended.  ....
//
// This passage means that the Japanese Katakana syllabary is described
// with only one byte. The other is for the Kanji system of writing.
  if((KANA_KUTEN <= kana_character) && (kana_character <= KANA_HANDAKUTEN)){
// apply for Katakana(one-byte code)
    out_bytes[out_byte_count] = table.working(kana_character,0);
    // Half-width katakana (0xA1 to 0xDF) are one byte, so they are mapped one for one and no pair
    // is pending.
    out_byte_count++;
    kanji_flag = false;
  }else{
// record the 1st one byte for Kanji system of writing(2 bytes)
    kanji_1st = kana_character;
    // The lead byte is held and nothing is written yet, so out_byte_count stays behind until the
    // trail byte arrives.
    kanji_flag = true;
// Kanji will come of the next turn, won't it?
  }// end if
}else{
// apply for not only ASCII but also Katakana
  out_bytes[out_byte_count] = table.working(kana_character,0);
  // Any other single byte is mapped through its own record's first slot.
  out_byte_count++;
  kanji_flag = false;
}// end if

  }// end for

// because of paying attention to UNIX and DOS
// envirionment(0Dh, 0Ah) at the same time
// dealing with a carriage return.
  out_bytes[out_byte_count]   = 0x0D;
  out_bytes[out_byte_count+1] = 0x0A;
  // The whole reserved length is written, so the buffer must be filled up to out_line.
  stdOut.Write(out_bytes,0,out_line);

  }// end while

  return error_check;
  }// end method
//=====
  }// end class
}// end namespace
