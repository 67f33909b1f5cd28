namespace  Dayu{
using System;
using System.IO;
using System.Reflection;

/// <summary>
/// In-memory table: each character code owns three bytes at code * 3, holding up to two substitute
/// bytes.
/// </summary>
class SparseSJIS{
//----- beginning of class constants -----
  const byte ERROR_CODE = 0xFF;
  const int DOUBLE_KANJI = 4;
  const int SJIS_KANJI_SIZE = 2;
  const int SJIS_KANJI_SIZE_1 = 3;
  const int FIRST_KANJI = 0x9F;
  const int RECORD_COUNT = 7882;
  const int MS932_KANJI_SIZE = 2;
  const int YEN_SIZE = 1;

  /// <summary>
  /// Candidate files are tried in order: this fixed path, the working directory, the Path
  /// directories, and the assembly directory.
  /// </summary>
  const string C_MS932_SJIS_BIN = @"C:\sjisEUCjpCS\MS932~Shift_JIS.bin";

  const string MS932_SJIS_BIN = @"MS932~Shift_JIS.bin";

  const string YEN = @"\";

//----- beginning of class variables -----
  byte[] sparse;
  int size;
//----- end of class variables . . . . . . . .

  int inverted(byte[] c){
    int d;
    d = c[0];
    d = d << 8;
    d = d + c[1];
    return d;
    }// end method

// =======
string locateBinaryAssembly(){

// Returns the assembly directory, including its trailing '\', plus the table file name.
Assembly assembly = Assembly.GetExecutingAssembly();
int  index;
string  assembly_directory;
string  binaryName;
string  directory_name = assembly.Location;

index =  directory_name.LastIndexOf(YEN);
index++;
assembly_directory = directory_name.Substring(0,index);
binaryName = assembly_directory
             + MS932_SJIS_BIN;
      return binaryName;
      }// end method
// =====

    void populated(int index,int place,byte c){
// each instance in this array is byte.
      try{
    // Index 0xFC4B gives 64587 * 3 = 193761, the start of the last record in a 193764-byte array.
    int     a = index * SJIS_KANJI_SIZE_1  + place;
        sparse[a] = c;
      }catch(IndexOutOfRangeException e){
        Error.handler(e.ToString());
        }// end try
      }// end method

/// <summary>
/// Loads the first readable table file and fills sparse; returns false when all four candidates
/// fail.
/// </summary>
public bool setting(bool whichTable){
byte[]    kanji = new byte[DOUBLE_KANJI];
CommandPath commandPath;
int     i;
string  tableFile;
string  pathCandidate;
string[] candidates = new string[4] {"","","",""};

candidates[0] = C_MS932_SJIS_BIN;
candidates[1] = MS932_SJIS_BIN;
commandPath = new CommandPath();
pathCandidate = commandPath.pathName(MS932_SJIS_BIN);
candidates[2] = pathCandidate;
candidates[3] = locateBinaryAssembly();
tableFile = C_MS932_SJIS_BIN;

// use array and
// choose the first enable one like &&
for(i=0;i<=3;i++){
try{
  Stream t = File.OpenRead(candidates[i]);
  tableFile = candidates[i];
  t.Close();
  if(whichTable){
    Console.WriteLine(tableFile + " is primarily accessible to Dayu.");
    }

  }catch(Exception e){
    Error.handler(e.ToString());
    // Only a failure at the last candidate aborts; earlier failures fall through to the next one.
    if(i == 3){
// there is no trace of MS932~Shift_JIS.bin anywhere
      Console.Error.WriteLine(MS932_SJIS_BIN);
      return false;
      }// end if
    continue;
    }// end try

  break;
}// end for

// Reads the candidate that opened.
Stream s = File.OpenRead(tableFile);

for(i=1;i <= RECORD_COUNT; i++){
// since MS932.tbl or MS-932-Shift-JIS.tbl indicates this program
// what combination of a Shift_JIS character set and the unicode
// is respresented to The Japansese written in Kanji. 

  s.Read(kanji,0,DOUBLE_KANJI);
    // Records before index 0x9F are single-byte codes keyed by their first byte, with one
    // substitute byte.
    if(i < FIRST_KANJI){
      int    kanji1st = kanji[0];
        populated(kanji1st,0,kanji[2]);
    }else{
    // Later records are keyed by two bytes, each with two substitute bytes.
    populated(inverted(kanji),0,kanji[2]);
    populated(inverted(kanji),1,kanji[3]);
  }// end if

}// end for
  s.Close();
return true;
}// end method CLEAR_SJIS
  // the end of the method which serves clear . . .
public void clear(){
  for(int i=0;i<sparse.Length;i++){
    sparse[i] = 0;
  }// end for
  }// end method

// the constructor . . .
public SparseSJIS(){
  // 193764 = 3 * 64588, enough for codes up to 0xFC4B.
  size = 193764;
  sparse = new byte[size];
}// end constructor

// loverly method . . .
public byte working(int index,int place){
// a record takes three bytes
int child = index * SJIS_KANJI_SIZE_1 + place;
byte outPut = 0x00;
  try{
// each instance in this array is byte.
    outPut = sparse[child];
  }catch(IndexOutOfRangeException e){
    Error.handler(e.ToString());
    Console.WriteLine(string.Format("{0:X4}",child));
    outPut = ERROR_CODE;
  }// end try
  return outPut;
}// end method

}// end class
}// end namespace
