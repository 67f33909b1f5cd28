namespace Dayu{
  using System;
  using System.IO;

  /// <summary>
  /// Looks for a file in each directory listed in the Path environment variable.
  /// </summary>
  class CommandPath{
//class variables
    const int     FIELD_COUNT = 3000;
    int           fieldCount;
    IOException   i_o_exception;
    string        line;

    /// <summary>
    /// Reports whether the file can be opened for reading; the failure is kept for errorToString.
    /// </summary>
    bool openClose(string fileName){
      bool  is_open = true;
      try{
        Stream  s = File.OpenRead(fileName);
        s.Close();

      }catch(IOException e){
        is_open = false;
        i_o_exception = e;
      }catch(Exception){
        // A file that may not be read, or a name that is no path, is passed over too.
        is_open = false;
      }
      return is_open;
      }// end mehtod
//class constructors
public CommandPath(){
  fieldCount  =  FIELD_COUNT;
  line        =  Environment.GetEnvironmentVariable("Path") ?? Environment.GetEnvironmentVariable("PATH");
  }// end method

public string errorToString(){
return   i_o_exception.ToString();
}// end method

/// <summary>
/// Appends '\' and p to each Path entry and returns the first one that opens, or "" when none does.
/// </summary>
public string pathName(string p){
const  char   C = '\\';
const  char   C_BND  =  ';';

  string  candidate;
  Dividing  divider = new Dividing(line,C_BND);

  // Each field becomes "entry\p", and the returned count bounds the search.
  fieldCount = divider.fieldsList(p,C);

  for(int i = 0; i<fieldCount; i++){
    candidate = divider.field(i);
    if(openClose(candidate)){
      return candidate;
      }// end if
    }// end for

return "";
}// end method

  }// end class CommandPath
}// end namespace Dayu
