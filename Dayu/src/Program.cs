namespace  Dayu{
  using System;

  /// <summary>
  /// Parses switches, edits the table once, then converts a document unless -r- was given.
  /// </summary>
  class Program{
//=====
    static void Main(string[] args){
System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
int     error_check = 0;
bool    carriage_return = true;
bool    documentExpected = true;
bool    setFile = false;
bool    editOnly = false;
bool    whichTable = false;
Editing        editing = new Editing();
Guide          guide = new Guide();
string          destination = "Dayu.txt";
string          document = "";
// Default pair used when no -k/-m or -a/-e switch is given.
string          record_symbol = "⑳";
string          binaryName;
string          setFileName = "";
string          prefix = "";
string          transfer_symbol = "廿";

// With no arguments, the tool works as a pipe filter and exits before any table editing.
if(args.Length == 0){
  Standard_input  si = new Standard_input();
  error_check = si.standard_input_output(whichTable);
  Environment.Exit(error_check);
}//===================================================

// Name passed to the editors as the file into which the edited table is written.
binaryName = "MS932~Shift_JIS.bin";

foreach(string tag in args){
  switch(tag){
  case "-CRLF":
    carriage_return = true;
    break;
  case "-LF":
    carriage_return = false;
    break;
  case "-f":
    setFile = true;
    break;
  case "-r-":
    editOnly = true;
    break;
  case "-VC":
    error_check = guide.versionGuide(1.01,true);
    Environment.Exit(error_check);
    break;
  case "-V":
    error_check = guide.versionGuide(1.01,false);
    Environment.Exit(error_check);
    break;
  case "-w":
    whichTable = true;
    break;
  default:
    // A word of two characters or fewer is no switch with its character.
    prefix = (tag.Length > 2) ? tag.Substring(0,2) : "";
    switch(prefix){
    case "-a":
    case "-e":
    case "-s":
      // Only the first character after the switch is kept, so "-aNX" uses N.
      transfer_symbol = tag.Substring(2,1);
      setFile = false;
      break;
    case "-k":
    case "-m":
      record_symbol = tag.Substring(2,1);
      setFile = false;
      break;
    default:
      // The argument right after -f is taken as the rules file; later bare arguments are the
      // document and then the destination.
      if(setFile){
        setFileName = tag;
        setFile = false;
      }else{ if(documentExpected){
        document =  tag;
        documentExpected = false;
      }else{
        // Every bare argument after the document overwrites the destination, so the last one wins.
        destination = tag;
      }// end if
      }// end if
      break;
    }// end switch
    break;
  }// end switch
}// end foreach

// Without -f a single pair is edited; with -f the rules file supplies many pairs.
if(setFileName.Length == 0){
// the default file for rules on single edit
error_check = editing.editRecord(record_symbol.Substring(0,1),
  transfer_symbol.Substring(0,1),binaryName,whichTable) ? 0 : 1;

// use a file name what programmer records a pair of characters
if(document.Length == 0)document = "sortkCxx.txt";
}else{
error_check = editing.editManyRecords(setFileName,binaryName,whichTable) ? 0 : 1;

// use a text file contained by command line
if(document.Length == 0)document = setFileName;
}// end if

// -r- stops after editing the table, without reading a document.
if(editOnly){
  Environment.Exit(error_check);
}else{
  // The table location is not printed a second time during conversion.
  whichTable = false;
}// end if

Regulate regulate = new Regulate(document,carriage_return,whichTable);
error_check = regulate.reading(destination) ? 0 : 1;
Environment.Exit(error_check);
}// end method Main
//=====================================================
  }// end class program
}// end namespace Dayu
