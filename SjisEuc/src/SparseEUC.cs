/*
 * Holds a Shift_JIS to EUC-JP lookup table in a flat byte array indexed directly by the Shift_JIS
 * code. setting must run before working, because it picks the table file and fills the array from
 * it. Each code owns three bytes starting at code * 3, and the first two of them are used.
 */
using System;
using System.IO;

namespace SjisEuc
{
class SparseEUC
{
private const byte ERROR_CODE = 0xff; // 255

private const int DOUBLE_KANJI = 0x0004;
private const int EUC_KANJI_SIZE = 0x0002;
private const int EUC_KANJI_SIZE_1 = 0x0003;
private const int FIRST_KANJI = 0x00009f; // 159
private const int RECORD_COUNT = 7882;
private const int SJIS_KANJI_SIZE = 0x0002;
private const int YEN_SIZE = 0x0001;

private const string C_SJIS_EUC_BIN = "C:\\sjisEUCjpCS\\MS932~EUC-JP.bin";
private const string SJIS_EUC_BIN = "MS932~EUC-JP.bin";
private const string YEN = "\\";
private byte[] sparse;
private int size;



private int inverted( byte[] c )
{
int halfWord = c[0];

halfWord <<= 8;
halfWord    += c[1];

return halfWord;

} // inverted



private string locateBinaryAssembly()
{
   var assembly =
     System.Reflection.Assembly.GetExecutingAssembly();   

    int index;
    string tablePath;
    string location =
      assembly.Location;

    index =
      location.LastIndexOf("\\");
    index++;

    tablePath =
      location.Substring( 0, index )
      + SJIS_EUC_BIN;

return tablePath;
} // locateBinaryAssembly



private void populated( int index, int place, byte c )
{
int ptr;

try
{
 ptr = index * EUC_KANJI_SIZE_1 + place;
 sparse[ ptr ] = c;
} // try

catch( IndexOutOfRangeException outOfRange )
{
   Error.handler( outOfRange.ToString() );  

} // try

} // populated



public bool setting( bool whichTable )
{
byte[] record = new byte[DOUBLE_KANJI];
CommandPath commandPath;
int k;
string name;
string binaryName;
string[] candidates;
Stream table;

byte kanji;

const int C_DRIVE_ROW = 0x00;
const int CURRENT_ROW = 0x01;
const int PATH_ROW = 0x02;
const int ASSEMBLY_ROW = 0x03;
name  = "";
binaryName = C_SJIS_EUC_BIN;

candidates = new string[4] 
     { "", "", "", "" };



commandPath = new CommandPath();  
name = commandPath.pathName( SJIS_EUC_BIN );

candidates[C_DRIVE_ROW ] = C_SJIS_EUC_BIN;
candidates[CURRENT_ROW ] = SJIS_EUC_BIN;
candidates[PATH_ROW    ] = name;
candidates[ASSEMBLY_ROW] = locateBinaryAssembly();



// Rows are tried in order: the fixed C: path, the current directory, the Path search, then the
// assembly folder. An empty candidate, such as a Path search that found nothing, is skipped, and
// only a failure at the last row returns false.
for( int row  = C_DRIVE_ROW;
         row <= ASSEMBLY_ROW; ++row )
{
if( candidates[ row ].Length == 0 ) { continue; }

try  
{
System.IO.Stream trial = System.IO.File.OpenRead(
   candidates[ row ] );

binaryName = candidates[ row ];
trial.Close();

if( whichTable ) // Show which table SjisEuc uses.
{
 System.Console.WriteLine( binaryName +
    " is primarily accessible to SjisEuc." ); 
}

break; // for
} 

catch( System.Exception problem )
{
Error.handler( problem.ToString() );

if( row == ASSEMBLY_ROW )
{
 System.Console.Error.WriteLine( SJIS_EUC_BIN );

 return false;

}

continue;

} // try

} // for



table = System.IO.File.OpenRead( binaryName );

// The file is read as 7882 records of four bytes. The first 158 records hold a one-byte code in
// byte 0 and its result in byte 2. The rest hold a two-byte code in bytes 0 and 1 and its two EUC
// bytes in bytes 2 and 3.
for( k = 1; k <= RECORD_COUNT; k++ )
{
table.Read( record, 0, DOUBLE_KANJI );

if( k < FIRST_KANJI )
 {
  kanji    = record[0];
     populated( kanji, 0, record[2] );
 }

else
{ 
 populated( inverted( record  ), 0, record[2] );
 populated( inverted( record  ), 1, record[3] );
}

} // for

table.Close();
return true;

} // setting



public void clear()
{
int k;

for( k = 0;
     k < sparse.Length;
     k++ )
{
 sparse[k] = 0;
}

} // clear



public SparseEUC()
{
// 193764 bytes make 64588 slots of three, so codes 0 to 0xFC4B fit; 0x889F, for example, lands at
// offsets 104925 and 104926.
size    = 193764;
sparse = new byte[ size ];
} // SparseEUC



public byte working( int index, int place )
{
// A code past the array is logged, its offset is printed in hex, and 0xFF comes back in place of a
// table byte.
int ptr = index*EUC_KANJI_SIZE_1+place;
byte back    = 0;

try
{
 back = sparse[ ptr ];
}

catch( IndexOutOfRangeException outOfRange )
{
   Error.handler( outOfRange.ToString() );  
   System.Console.WriteLine( String.Format(
                             "{0:X4}", ptr ) );

   back = ERROR_CODE;

} // try

return back;

} // working
} // SparseEUC
} // SjisEuc
