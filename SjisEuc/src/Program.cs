/*
 * Reads the arguments, runs one conversion and exits with its result as the exit code. With no
 * arguments, standard input goes to standard output. Otherwise the first argument that is not a
 * flag is the input file, and the last later one is the output file.
 */
using System;

namespace SjisEuc
{
class Program
{
private const int ERROR_CODE = 1;

private static int inverted( byte[] c )
{
int halfWord = c[0];
halfWord <<= 8;
halfWord += c[1];

return halfWord;
} // inverted



static void Main( string[] args )
{
// On .NET Core and later, code page 932 comes only from this provider, so without it the
// converters' Encoding.GetEncoding(932) throws.
System.Text.Encoding.RegisterProvider( System.Text.CodePagesEncodingProvider.Instance );

// True  produces 0x0d 0x0a
// False produces 0x0a
bool carriage_return = false;

bool firstStore = true;
bool whichTable = false;

Guide guide    = new Guide();

int quit = 0;
string outputFile = "SjisEuc.txt";
string inputFile
        = "C:\\sjisEUCjpCS\\readme.txt";



if( args.Length == 0 ) // SjisEuc
{
Standard_input standard_input = new Standard_input();

quit = standard_input.standard_input_output( whichTable );
System.Environment.Exit( quit );
}



foreach( string argument in args )
{
switch( argument )
{
 case "-CRLF":
  carriage_return = true;
  continue;

 case "-LF":
  carriage_return = false;
  continue;

 case "-w":
  whichTable = true;
  continue;

 case "-VC":
  quit = guide.versionGuide( 1.02, true );
  System.Environment.Exit( quit );
  continue;

 case "-V":
  quit = guide.versionGuide( 1.02, false );
  System.Environment.Exit( quit );
  continue;
} // switch

if( firstStore )
{
 inputFile  = argument;
 firstStore = false;
}

else
{
 outputFile = argument;
}

} // foreach



Regulate regulate
   = new Regulate( inputFile,
     carriage_return, whichTable );



bool done = regulate.reading( outputFile );

quit = done ? 0 : ERROR_CODE; // 0 means O.K.

 System.Environment.Exit( quit );



} // Main
} // Program
} // SjisEuc
