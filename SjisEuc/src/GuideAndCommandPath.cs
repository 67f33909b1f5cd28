/*
 * Prints the usage text and finds a file by trying each directory named in the Path environment
 * variable. CommandPath reads Path, or PATH when Path is unset, once in its constructor. pathName
 * then splits that value on semicolons through Dividing, joins each entry to the file name, and
 * returns the first result that opens for reading, or an empty string.
 */
using System;
using System.IO;

namespace SjisEuc
{
class Guide
{
private const int ERROR_CODE = 1;
private const string EMPTY = "";

/// <summary>
/// Both branches print the same command forms, with or without their notes, and both return 1,
/// which Main hands to Environment.Exit, so -V and -VC end the process with exit code 1.
/// </summary>
public int versionGuide(double versionNumber, bool comments)
{
System.Console.Write("SjisEuc C# Version ");
System.Console.WriteLine( versionNumber );

System.Console.WriteLine( EMPTY );

if( comments )
{
System.Console.WriteLine(
  "SjisEuc Shift_JIS.txt                   # Produce SjisEuc.txt "
);

System.Console.WriteLine(
  "SjisEuc Shift_JIS.txt EUC-JP.txt        # Produce a new file. "
);

System.Console.WriteLine(
  "SjisEuc Shift_JIS.txt -w                # -w shows which table SjisEuc uses."
);

System.Console.WriteLine(
  "SjisEuc -CRLF Shift_JIS.txt             # Every line includes 0Dh. "
);

System.Console.WriteLine(
  "SjisEuc -CRLF Shift_JIS.txt EUC-JP.txt  # Every line includes 0Dh. "
);

System.Console.WriteLine(
  "SjisEuc < Shift_JIS.txt > EUC-JP.txt    # Every line includes 0Dh. "
);

System.Console.WriteLine(
  "SjisEuc -LF Shift_JIS.txt               # 0Dh is removed from every line. "
);

System.Console.WriteLine(
  "SjisEuc -LF Shift_JIS.txt EUC-JP.txt    # 0Dh is removed from every line. "
);

System.Console.WriteLine(
  "SjisEuc -V                              # version "
);

System.Console.WriteLine(
  "SjisEuc -VC                             # version with comments "
);

return ERROR_CODE;
}

System.Console.WriteLine(
  "SjisEuc Shift_JIS.txt                   "
);

System.Console.WriteLine(
  "SjisEuc Shift_JIS.txt EUC-JP.txt        "
);

System.Console.WriteLine(
  "SjisEuc Shift_JIS.txt -w                "
);

System.Console.WriteLine(
  "SjisEuc -CRLF Shift_JIS.txt             "
);

System.Console.WriteLine(
  "SjisEuc -CRLF Shift_JIS.txt EUC-JP.txt  "
);

System.Console.WriteLine(
  "SjisEuc < Shift_JIS.txt > EUC-JP.txt    "
);

System.Console.WriteLine(
  "SjisEuc -LF Shift_JIS.txt               "
);

System.Console.WriteLine(
  "SjisEuc -LF Shift_JIS.txt EUC-JP.txt    "
);

System.Console.WriteLine(
  "SjisEuc -V                              "
);

System.Console.WriteLine(
  "SjisEuc -VC                             "
);

return ERROR_CODE;

} // versionGuide
} // Guide



class CommandPath
{
private const int FIELD_COUNT = 3000;
private int fieldCount;
private System.IO.IOException i_o_exception;
private string line;

/// <summary>
/// Checks that the file exists and can be read by opening it and closing it at once. An IOException
/// is kept for errorToString.
/// </summary>
private bool openClose(string fileName)
{
bool found = true;

try
{
System.IO.Stream file = System.IO.File.OpenRead( fileName );

file.Close();
}

catch( System.IO.IOException problem )
{
found = false;

i_o_exception = problem;

}

catch( System.Exception )
{
// A file that may not be read, or a name that is no path, is passed over too.
found = false;

} // try

return found;

} // openClose



public CommandPath()
{
fieldCount = FIELD_COUNT;

line = System.Environment.GetEnvironmentVariable( "Path" )
    ?? System.Environment.GetEnvironmentVariable( "PATH" );
}



/// <summary>
/// Returns the IOException last kept by openClose, so call it only after openClose has caught one.
/// </summary>
public string errorToString()
{
return i_o_exception.ToString();
}



public string pathName( string p )
{
string candidate;

Dividing dividing
 = new Dividing( line, ';' );

// fieldsList rewrites each Path entry in place as entry, backslash, p, so Path "C:\bin;D:\tools"
// with p "x.bin" gives C:\bin\x.bin and D:\tools\x.bin. The count it returns bounds the loop,
// because later slots of the field array hold nothing.
fieldCount = dividing.fieldsList( p, '\\' );

for( int n = 0;
     n < fieldCount;
     ++n )
{
 candidate = dividing.field( n );

 if( openClose( candidate ) )
 {
  return candidate;
 }
} // for

return "";

} // pathName
} // CommandPath
} // SjisEuc
