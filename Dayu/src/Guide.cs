/*
 * Prints the program's version, then a list of its command-line forms, to the console. The caller
 * passes the version number and a flag that chooses between examples with notes and bare examples,
 * and gets back a fixed code.
 */
namespace Dayu{
  using System;

  class Guide{
    /// <summary>
    /// Holds 1, which Main hands straight to Environment.Exit after -V or -VC.
    /// </summary>
    const int ERROR_CODE = 1;
    const string EMPTY = "";

/// <summary>
/// When comments is true the annotated list is printed, and when false the same twelve commands in
/// the same order without notes.
/// </summary>
public int versionGuide(
  double  versionNumber,
  bool    comments){
  Console.Write("Dayu C# Version ");
  // The double is printed in the current culture, so 1.01 may appear as 1,01.
  Console.WriteLine(versionNumber);
  Console.WriteLine(EMPTY);
  if(comments){
    Console.WriteLine("Dayu -f sortkCxx.txt       # Edit according to sortkCxx.txt ");
    Console.WriteLine("Dayu -kﾅ -aN               # ﾅ is subsituted with N. ");
    Console.WriteLine("Dayu -m① -s１             # ① is subsituted with １. ");
    Console.WriteLine("Dayu -m① -s１ -w          # -w shows which table Dayu uses. ");
    Console.WriteLine("Dayu -m① -s１ -r-         # Edit the table without reading a document. ");
    Console.WriteLine("Dayu KeyWords.csv          # Read KeyWords.csv to produce Dayu.txt ");
    Console.WriteLine("Dayu KeyWords.csv new      # Read KeyWords.csv to produce a new file. ");
    Console.WriteLine("Dayu < KeyWords.csv > new  # Read KeyWords.csv to produce a new file. ");
    Console.WriteLine("Dayu -LF KeyWords.csv      # 0Dh is removed from every line.");
    Console.WriteLine("Dayu -LF KeyWords.csv new  # 0Dh is removed from every line.");
    Console.WriteLine("Dayu -V                    # version ");
    Console.WriteLine("Dayu -VC                   # version with comments ");
  }else{
    // These lines must stay in step with the annotated list above when a switch changes.
    Console.WriteLine("Dayu -f sortkCxx.txt       ");
    Console.WriteLine("Dayu -kﾅ -aN               ");
    Console.WriteLine("Dayu -m① -s１             ");
    Console.WriteLine("Dayu -m① -s１ -w          ");
    Console.WriteLine("Dayu -m① -s１ -r-         ");
    Console.WriteLine("Dayu KeyWords.csv          ");
    Console.WriteLine("Dayu KeyWords.csv new      ");
    Console.WriteLine("Dayu < KeyWords.csv > new  ");
    Console.WriteLine("Dayu -LF KeyWords.csv      ");
    Console.WriteLine("Dayu -LF KeyWords.csv new  ");
    Console.WriteLine("Dayu -V                    ");
    Console.WriteLine("Dayu -VC                   ");
  }// end if
  return ERROR_CODE;
  }// end method
//=====
  }// end class
}// end namespace
