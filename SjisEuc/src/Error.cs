using System.IO;
using System.Text;

namespace SjisEuc
{
public class Error
{
private const bool NO_APPENDING = false;
private static string messages = "";
private static System.IO.IOException i_o_exception;



/// <summary>
/// Overwrites error.txt each time, so only the last message is kept. A failure to write is stored,
/// not thrown.
/// </summary>
public static void handler( string messages )
{
   
try
{
StreamWriter writer
 = new StreamWriter( "error.txt", NO_APPENDING,
     Encoding.Default );

writer.WriteLine( messages );

writer.Close();
}

catch( System.IO.IOException problem )
{
i_o_exception = problem;

} // try

} // handler



public Error( string m )
{
messages = m;

handler( messages );
} // constructor



/// <summary>
/// Joins the last message with the stored exception, if handler has caught one.
/// </summary>
public string info()
{
string msgInfo = messages;
msgInfo += " | ";
msgInfo += i_o_exception?.ToString();

return msgInfo;
} // info
} // Error
} // SjisEuc
