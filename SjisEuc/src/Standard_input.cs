/*
 * Converts Shift_JIS lines from standard input to EUC-JP on standard output with the same
 * SparseEUC lookup that Regulate uses. Each line is built in its own buffer and always ends with
 * CR LF.
 */
using System;
using System.IO;
using System.Text;

namespace SjisEuc
{
class Standard_input
{
private const int ASCII_SIZE = 1;
private const int ERROR_CODE = 1;
private const int KANA_HANDAKUTEN = 0xDF; // 223
private const int KANA_KUTEN = 0xA1;      // 161
private const int KANJI_SIZE = 2;
private const int KATAKANA_SIZE = 1;
private const int NEW_LINE_SIZE = 2;
private const string NEW_LINE = "\r\n";



private int inverted( byte[] c )
{
int halfWord = c[0];

halfWord <<= 8;
halfWord += c[1];

return halfWord;

} // inverted


public int standard_input_output( bool whichTable )
{
bool firstByte = false;
byte fb;

byte kanji = 0x40;
byte[] sjisBytes;
byte[] bufferAll;
Encoding sjis = Encoding.GetEncoding( 932 );

int quit = 0;

int index;
int size;
int allSize;
Stream stdout;
string line;

SparseEUC table;

var sjisKanji = new byte[2];
// Raw standard output takes the bytes as they are, with no console text encoding applied.
stdout = Console.OpenStandardOutput();
table = new SparseEUC();

if( !table.setting( whichTable ) )
{
 Console.Error.WriteLine( "s->setting(whichTable)" );

 return ERROR_CODE;
}



while( true )
{
line = Console.ReadLine();

if( line == null ) { break; } // while



sjisBytes = sjis.GetBytes( line );
size = sjis.GetByteCount( line );
allSize = size + NEW_LINE_SIZE; // including 0x0d and 0x0a

// Each input byte yields at most one output byte: a two-byte code writes two bytes, and a one-byte
// code writes one. The line's byte count plus two for CR LF is therefore enough.
bufferAll = new byte[ allSize ];
index = 0;



for( int n = 0;
     n < size;
     n++ )
{
 fb = sjisBytes[ n ];

if( firstByte )
{
 sjisKanji[0] = kanji;
 sjisKanji[1] = sjisBytes[ n ];

 bufferAll[ index ]
     = table.working( inverted( sjisKanji ), 0 );

 bufferAll[ index+1 ]
     = table.working( inverted( sjisKanji ), 1 );

 index += KANJI_SIZE;
 firstByte = false;
}

else if
     ( 0x80 < fb
       &&
       fb <= 0xfc
     )
{
 if
 ( KANA_KUTEN <= fb && fb <= KANA_HANDAKUTEN )
 {
  bufferAll[ index ]
      = table.working( fb, 0 );

  index++;
  firstByte = false;
 }

 else
 {
  kanji = fb;
  firstByte = true;
 }
} // else



else
{
 bufferAll[ index ]
     = table.working( fb, 0 );

  index++;

  firstByte = false;
} // else

} // for



bufferAll[ index ]   = 0x0d;
bufferAll[ index+1 ] = 0x0a;

stdout.Write( bufferAll, 0, allSize );
} // while

// quit stays 0 here; only a failed table load returns 1.
return quit;

} // standard_input_output
} // Standard_input
} // SjisEuc
