using System;
using System.IO;

namespace SjisEuc
{
/// <summary>
/// Table indexed by Shift_JIS code, with three bytes per code; working reads byte 0 or 1 of a
/// code's entry.
/// </summary>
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



/// <summary>
/// Table path in the directory of the running assembly.
/// </summary>
private string locateBinaryAssembly()
{
   var eL =
     System.Reflection.Assembly.GetExecutingAssembly();   

    int keyJ;
    string last;
    string locate =
      eL.Location;

    keyJ =
      locate.LastIndexOf("\\");
    keyJ++;

    last =
      locate.Substring( 0, keyJ )
      + SJIS_EUC_BIN;

return last;
} // locateBinaryAssembly



/// <summary>
/// Stores byte c at offset index*3+place. An index out of range is logged, not thrown.
/// </summary>
private void populated( int index, int place, byte c )
{
int ptr;

try
{
 ptr = index * 3 + place;
 sparse[ ptr ] = c;
} // try

catch( IndexOutOfRangeException badSection )
{
   Error.handler( badSection.ToString() );  

} // try

} // populated



public bool setting( bool whichTable )
{
byte[] eucKanji;
CommandPath commandPath;
int k;
string name;
string binaryName;
string[] columnAdvances;
Stream eUC;

var eKanji = new byte[4];
eucKanji = eKanji;

byte kanji;

const int C_DRIVE_ROW = 0x00;
const int CURRENT_ROW = 0x01;
const int PATH_ROW = 0x02;
const int ASSEMBLY_ROW = 0x03;
const int FULL4 = 0x0004;
const int MASSIF = 0x0000;
const int SJIS_TABULATOR = 0x0001;

int installedFormat = RECORD_COUNT;
name  = "";
binaryName = C_SJIS_EUC_BIN;

columnAdvances = new string[4] 
     { "", "", "", "" };



commandPath = new CommandPath();  
name = commandPath.pathName( SJIS_EUC_BIN );

columnAdvances[C_DRIVE_ROW ] = C_SJIS_EUC_BIN;
columnAdvances[CURRENT_ROW ] = SJIS_EUC_BIN;
columnAdvances[PATH_ROW    ] = name;
columnAdvances[ASSEMBLY_ROW] = locateBinaryAssembly();



// Tries the fixed C: path, then the current directory, then Path, then the assembly directory; the
// first one that opens is used.
for( int row  = C_DRIVE_ROW;
         row <= ASSEMBLY_ROW; ++row )
{
if( columnAdvances[ row ].Length == 0 ) { continue; }

try  
{
System.IO.Stream install_ = System.IO.File.OpenRead(
   columnAdvances[ row ] );

binaryName = columnAdvances[ row ];
install_.Close();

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



eUC = System.IO.File.OpenRead( binaryName );

// Reads RECORD_COUNT 4-byte records. Records before FIRST_KANJI are single-byte codes with the key
// in byte 0 and the value in byte 2; later ones use a big-endian 2-byte key with values in bytes 2
// and 3. The Read return value is not checked.
for( k = SJIS_TABULATOR; k <= installedFormat; k++ )
{
eUC.Read( eucKanji, MASSIF, FULL4 );

if( k < FIRST_KANJI )
 {
  kanji    = eucKanji[0];
     populated( kanji, 0, eucKanji[2] );
 }

else
{ 
 populated( inverted( eucKanji  ), 0, eucKanji[2] );
 populated( inverted( eucKanji  ), 1, eucKanji[3] );
}

} // for

eUC.Close();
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
// 193764 = 0xFFFF*3 + 3 bytes, which covers codes 0..0xFFFF with three bytes each.
size    = 193764;
sparse = new byte[ size ];
} // SparseEUC



/// <summary>
/// For an index out of range it logs the error, prints the offset in hex and returns 0xFF.
/// </summary>
public byte working( int index, int place )
{
int ptr = index*3+place;
byte back    = 0;

try
{
 back = sparse[ ptr ];
}

catch( IndexOutOfRangeException badSection )
{
   Error.handler( badSection.ToString() );  
   System.Console.WriteLine( String.Format(
                             "{0:X4}", ptr ) );

   back = ERROR_CODE;

} // try

return back;

} // working
} // SparseEUC
} // SjisEuc
