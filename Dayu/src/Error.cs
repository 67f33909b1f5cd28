namespace Dayu{
using System.IO;
using System.Text;

/// <summary>
/// Writes messages to error.txt, replacing the file on each call.
/// </summary>
public class Error{
  const bool          NO_APPENDING = false;
  static string       messages = "";
  static IOException  i_o_exception;

public static void handler(string messages){
  try{
    StreamWriter  out_ = 
    new StreamWriter("error.txt",NO_APPENDING,Encoding.Default);
    out_.WriteLine(messages);
    out_.Close();
  }catch(IOException e){
    // A failure to write error.txt is only stored, so logging never stops the caller.
    i_o_exception = e;
  }// end try
  }// end method

public Error(string m){
  messages = m;
  handler(messages);
  }// end constructor

/// <summary>
/// Joins the last message with the stored exception, if a write has failed.
/// </summary>
public string info(){
  string i = messages;
  i += " | ";
  i += i_o_exception?.ToString();
  return i;
  }// end method 
  }// end class
}// end namespace Dayu
