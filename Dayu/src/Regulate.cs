namespace  Dayu{
using System;
using System.IO;
using System.Text;

/// <summary>
/// Converts a Shift-JIS document into a binary file through the table, choosing CR LF or LF line
/// endings.
/// </summary>
class Regulate{
// class constants
  const int   ASCII_SIZE        = 1;
  const int   KANA_HANDAKUTEN   = 223;
  const int   KANA_KUTEN        = 161;
  const int   KANJI_SIZE        = 2;
  const int   KATAKANA_SIZE     = 1;

// class variables
  bool    carriage_return;
  bool    whichTable;
  string  documentName;

int inverted(byte[] c){
  int d;
  d = c[0];
  d = d << 8;
  d = d + c[1];
  return d;
  }// end method

/// <summary>
/// Returns true on success, and false when the table fails to load or the document cannot be
/// converted.
/// </summary>
public bool reading(string binaryName){
bool    error_check = true;
bool    kanji_flag = false;
byte    kana_character;
byte    kanji_1st = 0x40;
byte[]  kanji = new byte[KANJI_SIZE];
byte[]  id_bytes;
byte[]  out_bytes = new byte[KANJI_SIZE];

Encoding    shiftJis;


int         byte_count;
int         i;
string      line;

SparseSJIS table;

Stream        binaryOut;
StreamReader  reader;

// The same encoding must read the document and split it into bytes, so the byte offsets line up
// with the table.
shiftJis = Encoding.GetEncoding("Shift-Jis");

// prepare the way to get from ASCII sequence to SJIS sequence
table = new SparseSJIS();
if(!table.setting(whichTable)){
  Console.Error.WriteLine("s->setting(whichTable)");
  // The output file is left untouched when the table cannot be loaded.
  return false;
}// end if

// delete again in case the file(binaryName) already exists
if(File.Exists(binaryName))File.Delete(binaryName);

// restrain MS932.bin to ASCII all coding scheme
try{
  // Any existing file was deleted first, so OpenWrite starts with an empty file.
  binaryOut = File.OpenWrite(binaryName);
  reader
    = new StreamReader(documentName,shiftJis);

while(true){
  line = reader.ReadLine();
  if(line == null)break;

  id_bytes
    = shiftJis.GetBytes(line);
  byte_count
    = shiftJis.GetByteCount(line);

// get an instance from a string field
for(i=0;i<byte_count;i++){
  kana_character = id_bytes[i];
  if(kanji_flag){
// working with a double byte character
    kanji[0] = kanji_1st;
    kanji[1] = id_bytes[i];
    // Both output bytes come from the record indexed by lead byte * 256 + trail byte.
    out_bytes[0] = table.working(inverted(kanji),0);
    out_bytes[1] = table.working(inverted(kanji),1);
    binaryOut.Write(out_bytes,0,KANJI_SIZE);
    kanji_flag = false;
    continue;
  }// end if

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
    out_bytes[0] = table.working(kana_character,0);
    // Only one byte is written, so the second slot is just cleared.
    out_bytes[1] = 0x00;
    binaryOut.Write(out_bytes,0,KATAKANA_SIZE);
    kanji_flag = false;
  }else{
// record the 1st one byte for Kanji system of writing(2 bytes)
    kanji_1st = kana_character;
    kanji_flag = true;
// Kanji will come of the next turn, won't it?
  }// end if if
}else{
// apply for not only ASCII but also Katakana
  out_bytes[0] = table.working(kana_character,0);
  out_bytes[1] = 0x00;
  binaryOut.Write(out_bytes,0,KATAKANA_SIZE);
  kanji_flag = false;
}// end if if
  }// end for
    // The line ending is added after each line, including the last one.
    if(carriage_return){
// CR LF
      out_bytes[0] = 0x0D;
      out_bytes[1] = 0x0A;
      binaryOut.Write(out_bytes,0,2);
    }else{
// LF
      out_bytes[0] = 0x0A;
      out_bytes[1] = 0x00;
      binaryOut.Write(out_bytes,0,ASCII_SIZE);
    }// end if
  }// end while
  // On an exception these Close calls are skipped and the streams stay open.
  binaryOut.Close();
  reader.Close();
}catch(IOException e){
// an issue related to the file system on a computer
  Console.Error.WriteLine(documentName);
  // The document name goes to stderr and the details to error.txt.
  Error.handler(e.ToString());
  error_check = false;
}// end try
return error_check;
}// end method    BLOCK END

public Regulate(string d,bool c,bool w){
    documentName = d;
    carriage_return = c;
    whichTable = w;
  }// end method 
}// end class
}// end namespace
