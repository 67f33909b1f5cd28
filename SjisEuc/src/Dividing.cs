using System.Text;

namespace SjisEuc
{
/// <summary>
/// Splits a line into fields on a separator character, where a separator inside double quotes does
/// not split. At most fieldCount fields are kept, 3000 by default.
/// </summary>
class Dividing
{
private const char QUOTE = '"';
private const char SET = '1';

private const int FIELD_COUNT = 3000;
private const int ERROR_CODE = 1;



private bool   removeSeparators;
private bool[] selected;
private byte[] buffer;
private byte[] om;
private byte[] os;
private char separator;
private int fieldCount;
private string line;
private string[] fields_list;



/// <summary>
/// Builds a string of fieldCount '1' characters, so every field is selected.
/// </summary>
private string supplyingBits( int fieldCount )
{
StringBuilder sb = new StringBuilder();


for( int k = 0;
     k < fieldCount;

         ++k )
{
sb.Append( SET );
} // for

return sb.ToString();
} // supplyingBits




public Dividing( string l, char s )
{
fieldCount = FIELD_COUNT;

fields_list = new string[ fieldCount ];

line = l;

removeSeparators = false;

// One entry larger because field numbers start at 1, and selected[0] is never used.
selected = new bool[ fieldCount + 1 ];

separator = s;

char onOff;
string bits = supplyingBits( fieldCount );

for( int n = 0;
     n < fieldCount;

         ++n )
{
 onOff = bits[ n ];
 selected[ n +1 ] = ( onOff == SET ) ? true : false;
} // for

} // constructor



public Dividing( string l, char s, bool r )
{
fieldCount = FIELD_COUNT;

fields_list = new string[ fieldCount ];

line = l;

removeSeparators = r;

selected = new bool[ fieldCount + 1 ];

separator = s;

char onOff;
string bits = supplyingBits( fieldCount );

for( int n = 0;
     n < fieldCount;

         ++n )
{
 onOff = bits[ n ];
 selected[ n +1 ] = ( onOff == SET ) ? true : false;
} // for

} // constructor



public Dividing( string l, int f, char s )
{
fieldCount = f;

fields_list = new string[ fieldCount ];

line = l;

removeSeparators = false;

selected = new bool[ fieldCount + 1 ];

separator = s;

char onOff;
string bits = supplyingBits( fieldCount );

for( int n = 0;
     n < fieldCount;

         ++n )
{
 onOff = bits[ n ];
 selected[ n +1 ] = ( onOff == SET ) ? true : false;
} // for

} // constructor



public Dividing( string l, int f, char s, bool r )
{
fieldCount = f;

fields_list = new string[ fieldCount ];

line = l;

removeSeparators = r;

selected = new bool[ fieldCount + 1 ];

separator = s;

char onOff;
string bits = supplyingBits( fieldCount );

for( int n = 0;
     n < fieldCount;

         ++n )
{
 onOff = bits[ n ];
 selected[ n +1 ] = ( onOff == SET ) ? true : false;
} // for

} // constructor



public Dividing( string l, string bits, int f, char s )
{
fieldCount = f; 

fields_list = new string[ fieldCount ];

line = l;

removeSeparators = false;

selected = new bool[ fieldCount + 1 ];

separator = s;



char onOff;



// bits must be at least f characters long; only '1' selects a field.
for( int n = 0;
     n < fieldCount; ++n )
{
 onOff = bits[ n ];
 selected[ n +1 ] = ( onOff == SET ) ? true : false;
} // for

} // constructor



public Dividing( string l, string bits, int f, char s, bool r )
{
fieldCount = f;

fields_list = new string[ fieldCount ];

line = l;

removeSeparators = r;

selected = new bool[ fieldCount + 1 ];

separator = s;



char onOff;



for( int n = 0;
     n < fieldCount; ++n )
{
 onOff = bits[ n ];
 selected[ n +1 ] = ( onOff == SET ) ? true : false;
} // for

} // constructor



/// <summary>
/// Works on Shift_JIS (code page 932) bytes and decodes each field back to a string. Returns the
/// number of fields stored.
/// </summary>
public int smashed_to_pieces()
{
bool quote = false;

Encoding sjis = Encoding.GetEncoding( 932 );



int fieldNumber = 1; // counting the fields read
int fieldIndex = 0;  // counting the fields stored
int byteCount = 0;   // counting the bytes of the field

int length  = sjis.GetByteCount( line );

buffer = sjis.GetBytes ( line );
os     = new byte[ length ];



char cc;

for( int n = 0;
     n < length;
     n++ )
{
// A double-byte character is copied whole, so its second byte is never taken for the quote or the
// separator.
if( ( ( 0x81 <= buffer[ n ] && buffer[ n ] <= 0x9F ) || ( 0xE0 <= buffer[ n ] && buffer[ n ] <= 0xFC ) ) && n + 1 < length )
{
 if( selected[ fieldNumber ] ) { os[byteCount++] = buffer[ n ]; os[byteCount++] = buffer[ n + 1 ]; }

 n++;

 continue;
}

cc = (char) buffer[ n ];

if( quote )
{
 if( cc == QUOTE )
 {
  quote = false;

  if( selected[ fieldNumber ] ) { os[byteCount++] = buffer[ n ]; }
 }

 else if( cc == separator )
 {
  // removeSeparators only drops separators found inside quotes; quote characters themselves stay
  // in the field.
  if( !removeSeparators ) 
   {
if( selected[ fieldNumber ] ) { os[byteCount++] = buffer[ n ]; }
}
 }

 else
 {
  if( selected[ fieldNumber ] ) { os[byteCount++] = buffer[ n ]; }
 }

 continue;

} // in quote if-then
// out quote


if( cc == QUOTE )
{
 quote = true;

 if( selected[ fieldNumber ] ) { os[byteCount++] = buffer[ n ]; }

 continue;

} // in quote after if-then


if( cc == separator )
{
 if( selected[ fieldNumber ] ) 
 {
  // An unselected field still advances fieldNumber, but nothing is stored for it, so fieldIndex
  // counts stored fields only.
  om = new byte[ byteCount ];

  for( int i = 0; i < byteCount; ++i ) { om[i] = os[i]; }

   fields_list[ fieldIndex++ ] = sjis.GetString( om );

 } // if



byteCount = 0;

fieldNumber++; if( fieldNumber > fieldCount ) { break; }


continue;

} // if


if( selected[ fieldNumber ] ) { os[byteCount++] = buffer[ n ]; }


} // for
 // A trailing empty field is not stored, so "a;b;" gives 2 fields, not 3.
 if( byteCount > 0 && selected[ fieldNumber ] ) 
 {

om = new byte[ byteCount ];

for( int j = 0; j < byteCount; ++j ) { om[j] = os[j]; }

 fields_list[ fieldIndex++ ] = sjis.GetString( om );

} // if


return fieldIndex;

} // smashed_to_pieces



public int fieldsList()
{
return smashed_to_pieces();
}


/// <summary>
/// Splits the line, then appends bond and extra to each field. For example, "C:\\bin" with '\\' and
/// "x.bin" gives "C:\\bin\\x.bin".
/// </summary>
public int fieldsList( string extra, char bond )
{
int max = smashed_to_pieces();
StringBuilder joined = new StringBuilder();

int index = 0;

foreach( string field in fields_list )
{
if( index >= max ) { break; }

joined = new StringBuilder();
joined.Append( fields_list[index] );
joined.Append( bond );
joined.Append( extra );

fields_list[ index++ ] = joined.ToString();

} // foreach

return max;

} // fieldsList



public string beginning()
{
return fields_list[ 0 ];
}



public string field( int index )
{
return fields_list[ index ];
}



/// <summary>
/// Joins the fields, each followed by the separator, so a result with fields ends with one.
/// </summary>
public string unite()
{
int max = smashed_to_pieces();
StringBuilder united = new StringBuilder();

int index = 0;

foreach( string field in fields_list )
{
if( index >= max ) { break; }
united.Append( fields_list[ index++ ] );
united.Append( separator );
} // foreach

return united.ToString();

} // unite



public string[] pieces()
{
return fields_list;
}
} // Dividing
} // SjisEuc
