/*
 * Converts a Shift_JIS text file to EUC-JP bytes line by line through the SparseEUC lookup table.
 * reading loads the table and rewrites the output file. It ends every line with CR LF, or with LF
 * alone, as carriage_return says.
 */
using System;
using System.IO;
using System.Text;

namespace SjisEuc
{
class Regulate
{
private const int ASCII_SIZE = 1;
private const int KANA_HANDAKUTEN = 0xDF; // 223
private const int KANA_KUTEN = 0xA1;      // 161
private const int KANJI_SIZE = 2;
private const int KATAKANA_SIZE = 1;



private bool carriage_return;
private bool whichTable;
private string documentName;



/// <summary>
/// Packs two bytes big-endian into one int, so { 0x88, 0x9F } gives 0x889F, the index SparseEUC
/// uses for a double-byte code.
/// </summary>
private int inverted( byte[] c )
{
int halfWord = c[0];

halfWord <<= 8;
halfWord += c[1];

return halfWord;

} // inverted



public bool reading( string binaryName )
{
bool done  = true;
bool firstByte = false;
byte fb;

byte kanji = 0x40;
byte[] sjisBytes;
byte[] written = new byte[2];
Encoding sjis = Encoding.GetEncoding( 932 );

int size;

string line;

SparseEUC table;
Stream eucOut;
StreamReader reader;

var sjisKanji = new byte[2];



table = new SparseEUC();

if( !table.setting( whichTable ) )
{
 System.Console.Error.WriteLine( "s->setting(whichTable)" );
 done = false;
 return done;
}


// Because the old file is deleted first, OpenWrite starts an empty file and no tail of a longer
// earlier output remains. A missing input still leaves an empty output file, since the output is
// opened first.
if( File.Exists( binaryName ) )
{
File.Delete( binaryName );
}

try
{
eucOut = File.OpenWrite ( binaryName );

reader = new StreamReader( documentName, sjis );








while( ( line = reader.ReadLine() ) != null )
{
sjisBytes = sjis.GetBytes( line );
size = sjis.GetByteCount( line );



for( int n = 0;

     n < size;

     n++ )
{
 fb = sjisBytes[ n ];

 if( firstByte )
 {
  sjisKanji[0] = kanji;
  sjisKanji[1] = sjisBytes[ n ];
  written[0] = table.working( inverted( sjisKanji ), 0 );
  written[1] = table.working( inverted( sjisKanji ), 1 );
  eucOut.Write( written, 0, KANJI_SIZE );
  firstByte = false;
 }

 else if(
          0x80 < fb
          &&
          fb <= 0xfc
        )
 {
  // Bytes 0xA1 to 0xDF are half-width katakana and give one output byte. Other bytes above 0x80 up
  // to 0xFC are lead bytes: they only set firstByte, and nothing is written until the next byte
  // completes the pair.
  if( ( KANA_KUTEN <= fb ) && ( fb <= KANA_HANDAKUTEN ) )
  {
   written[0] = table.working( fb, 0 );
   written[1] = 0;

   eucOut.Write( written, 0, KATAKANA_SIZE );

   firstByte = false;
  }


  else
  {
   kanji = fb;
   firstByte = true;
  }
 } // else if



 else
 {
  written[0] = table.working( fb, 0 );
  written[1] = 0;

  eucOut.Write( written, 0, KATAKANA_SIZE );
  firstByte = false;

 } // else

} // for



if( carriage_return )
{
 written[0] = 0x0d;
 written[1] = 0x0a;

 eucOut.Write( written, 0, KANJI_SIZE );
}

else
{
 written[0] = 0x0a;
 written[1] = 0;

 eucOut.Write( written, 0, KATAKANA_SIZE );
}

} // while

eucOut.Close();
 reader.Close();
} // try

catch( IOException problem )
{
 Error.handler( problem.ToString() );
 System.Console.Error.WriteLine( documentName );
 done = false;

} // try

return done;

} // reading

public Regulate( string d, bool c, bool w )
{
documentName = d;

carriage_return = c;

whichTable      = w;

} // constructor
} // Regulate
} // SjisEuc
