using System;
using System.IO;

namespace SjisEuc
{
class Guide
{
private const int ERROR_CODE = 1;
private const string EMPTY = "";

/// <summary>
/// Prints the version and then a usage list, with explanations when comments is true; both paths
/// return ERROR_CODE, so Main exits with 1 even for -V and -VC.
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

// Same usage lines as above with the explanations left out.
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
} // SjisEuc
