namespace Dayu{
using System;
using System.IO;
using System.Reflection;
using System.Text;

/// <summary>
/// Rewrites the table file with substitutions, one pair or many, through a temporary file.
/// </summary>
class Editing{
  const bool    PLEASE_CHECK  = true;
  const int     BLOCK_SIZE    =  1024;
  const int     DATA_ARRAY_LIMIT = 906;
  const int     DOUBLE_KANJI  = 4;
  const int     ERROR_CODE    = 1;
  const int     SJIS_KANJI_SIZE = 2;
  const int     FIRST_KANJI = 0x9F;
  const int     KANA_KUTEN = 0xA1;
  const int     KANA_HANDAKUTEN = 0xDF;
  const int     RECORD_COUNT  = 7882;
  const int     MS932_KANJI_SIZE  = 2;
  const int     YEN_SIZE  = 1;
  const string  C_MS932_SJIS_BIN = @"C:\sjisEUCjpCS\MS932~Shift_JIS.bin";
  const string  TEMPORARY_BINARY  = @"binary.tmp";
  const string  RIGHT_ARROW = " ⇒ ";
  const string  MS932_SJIS_BIN  = @"MS932~Shift_JIS.bin";
  const string  YEN  = @"\";

  /// <summary>
  /// A rules file may hold at most 906 pairs.
  /// </summary>
  NormalSubstitute[]    data = new NormalSubstitute[DATA_ARRAY_LIMIT];

/// <summary>
/// Copies binary.tmp over binaryName in 1024-byte blocks, then deletes the temporary file.
/// </summary>
bool renameBinaryFile(string binaryName){
bool error_check = true;
byte[]    buffer = new byte[BLOCK_SIZE];

// The target is removed first, since OpenWrite would leave old bytes past the new end.
if(File.Exists(binaryName))File.Delete(binaryName);

try{
  int length;
  using Stream temporaryFile = File.OpenRead(TEMPORARY_BINARY);
  using Stream resultFile = File.OpenWrite(binaryName);

  while(true){
    length = temporaryFile.Read(buffer,0,BLOCK_SIZE);
    if(length <= 0)break;
    resultFile.Write(buffer,0,length);
    }// end while

  temporaryFile.Close();
  resultFile.Close();
  File.Delete(TEMPORARY_BINARY);
}catch(IOException e){
// an issue related to the file system on a computer
  Console.Error.WriteLine(TEMPORARY_BINARY);
  Error.handler(e.ToString());
  error_check = false;
}// end try

return error_check;
}// end method

int inverted(byte[] c){
// convert bit to int in bit stream
  int d;
  d = c[0];
  d = d << 8;
  d = d + c[1];
  return d;
  }// end method

/// <summary>
/// Returns the table key for the first character of line: one byte, or lead byte * 256 + trail
/// byte; an empty line gives 0.
/// </summary>
int kanjiCode(string line){
bool        kanji_flag = false;
byte        kana_character;
Encoding    shiftJis = Encoding.GetEncoding("shift_jis");
byte[]  s = shiftJis.GetBytes(line);
byte[]  kanji = new byte[DOUBLE_KANJI];
int         code = 0;
int         leading_byte = 0;
int         num_bytes = shiftJis.GetByteCount(line);

for(int i=0; i<num_bytes; i++){
  kana_character = s[i];
  if(kanji_flag){
    // A lead byte at the end of the line with no trail byte yields 0.
    kanji[0] = s[leading_byte];
    kanji[1] = s[i];
    code = inverted(kanji);
    break;
  }// end if

  if((0x81 <= kana_character) && (kana_character <= 0xFC)){
  if((KANA_KUTEN <= kana_character) && (kana_character <= KANA_HANDAKUTEN)){
    code = kana_character;
    break;
  }else{
// the number of 1st bytes for KanjiChraters (SJIS_KANJI_SIZE bytes) in the next sequence
    leading_byte = i;
    kanji_flag = true;
  }// end if

}else{
    code = kana_character;
    break;
}// end if
}// end for
return code;
}// end mehtod

  string locateBinaryAssembly(){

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

//- - - - - - - - - - - - - - - editRecord - - beginning
public bool editRecord(string normal,string substitute,string binaryName,bool whichTable){
// The 1st pattern
// one group of strings like "2C" "08"
byte[] inByte = new byte[DOUBLE_KANJI];
byte[] outByte = new byte[DOUBLE_KANJI];

CommandPath commandPath;
int normalCode;
int substituteCode;
int recordCode;
int i;
string tableFile;
string pathCandidate;
string[] candidates = new string[4] {"","","",""};
SparseSJIS table;

Stream inFile;
Stream outFile;

commandPath = new CommandPath();
pathCandidate = commandPath.pathName(MS932_SJIS_BIN);
tableFile = C_MS932_SJIS_BIN;
// prepare the way to get from ASCII sequence to SJIS sequence
table = new SparseSJIS();

// The table is loaded before the edit, so substitute bytes come from the file as it stood before
// this run.
if(!table.setting(whichTable)){
  Console.Error.WriteLine("s->setting(whichTable)");
  return false;
}// end if

candidates[0] = C_MS932_SJIS_BIN;
candidates[1] = MS932_SJIS_BIN;
candidates[2] = pathCandidate;
candidates[3] = locateBinaryAssembly();

for(i=0; i<=3; i++){
  try{
  inFile = File.OpenRead(candidates[i]);
  tableFile = candidates[i];
  inFile.Close();
  }catch(Exception e){
    Error.handler(e.ToString());
    if(i == 3){
      Console.Error.WriteLine(MS932_SJIS_BIN);
      return false;
      }// end if
    continue;
  }// end try

    break;
    }// end for

normalCode = kanjiCode(normal);
// Prints the two codes in hex, e.g. "0041 ⇒ 004E".
Console.Write(string.Format("{0:X4}", normalCode));
Console.Write(RIGHT_ARROW);

substituteCode = kanjiCode(substitute);
Console.WriteLine(string.Format("{0:X4}", substituteCode));

// the edited table is written to "binary.tmp" beforehand
if(File.Exists(TEMPORARY_BINARY))File.Delete(TEMPORARY_BINARY);

// restrain MS932.bin to create "binary.tmp" until the un-specified records are processed
// the previous statement means what is from normal to null after the substitute input.

inFile = File.OpenRead(tableFile);
outFile = File.OpenWrite(TEMPORARY_BINARY);

// Record order and the four-byte size must match the layout that SparseSJIS.setting reads.
for(i=1; i<=RECORD_COUNT; i++){
  inFile.Read(inByte,0,DOUBLE_KANJI);

  if(i < FIRST_KANJI){
    recordCode = inByte[0];
  }else{
    recordCode = inverted(inByte);
  }// endif

  // The key bytes are copied as they are, so only the substitute half of a record can change.
  outByte[0] = inByte[0];
  outByte[1] = inByte[1];
  if(recordCode == normalCode){
// substitute the "0x08" for "0x2c"
    outByte[2] = table.working(substituteCode,0);
    outByte[3] = table.working(substituteCode,1);
  }else{
    outByte[2] = inByte[2];
    outByte[3] = inByte[3];
  }// end if
  outFile.Write(outByte,0,DOUBLE_KANJI);
  }// end for

inFile.Close();
outFile.Close();

// rename "outFile(binary.tmp)" to "binaryName"
return renameBinaryFile(binaryName);
}//- - - - - - - - - - - The 1st pattern - - end

//- - - - - - - - - - - - - - - editManyRecords - - beginning
public bool editManyRecords(string text,string binaryName,bool whichTable){
bool stat = true;
bool matched = false;
// The 2nd pattern
// many groups of strings like "Kakutei" "Katei"
// one group of strings like "D4" "B9"
byte[] inByte = new byte[DOUBLE_KANJI];
byte[] outByte = new byte[DOUBLE_KANJI];
CommandPath commandPath;
int normalCode;
int substituteCode = 0x8750; // substituteCode
int i;
int sequenceLength = -1;
string line;
string name;
string normal;
string substitute;
string tableFile;
string pathCandidate;
string[] candidates = new string[4] {"","","",""};
StreamReader records;
SparseSJIS table;

Stream inFile;
Stream outFile;

// ------------------------------
commandPath = new CommandPath();
pathCandidate = commandPath.pathName(MS932_SJIS_BIN);
tableFile = C_MS932_SJIS_BIN;

try{
// for only once get the data from the instance of StreamReader
records = new StreamReader(text,Encoding.Default);

for(i=0;i<DATA_ARRAY_LIMIT;i++){
  line = records.ReadLine();
  if(line == null)break;
  // Each line must hold at least two characters: the normal one, then its substitute. A shorter
  // line holds no pair and is passed over.
  if(line.Length < 2){
    i--;
    continue;
  }
  normal = line.Substring(0,1);
  substitute = line.Substring(1,1);
  data[i] = new NormalSubstitute(normal,substitute,PLEASE_CHECK);
  // sequenceLength is the last filled index, not the count, and the loop below uses <=; it stays -1
  // when the file holds no pair.
  sequenceLength = i;
  }// end for

records.Close();

// prepare the way to get from ASCII sequence to SJIS sequence
table = new SparseSJIS();
if(!table.setting(whichTable)){
  Console.Error.WriteLine("s->setting(whichTable)");
  return false;
}// end if

candidates[0] = C_MS932_SJIS_BIN;
candidates[1] = MS932_SJIS_BIN;
candidates[2] = pathCandidate;
candidates[3] = locateBinaryAssembly();

for(i=0; i<=3; i++){
  try{
    inFile = File.OpenRead(candidates[i]);
    tableFile = candidates[i];
    inFile.Close();
  }catch(Exception e){
    Error.handler(e.ToString());
    if(i == 3){
      Console.Error.WriteLine(MS932_SJIS_BIN);
      return false;
      }// end if
    continue;
  }// end exception
    break;
}// end for_loop

// the edited table is written to "binary.tmp" beforehand
if(File.Exists(TEMPORARY_BINARY))File.Delete(TEMPORARY_BINARY);

// restrain MS932.bin to ASCII all coding scheme
// edit tableFile to CS which transform by path tableFile to substituted CS
inFile = File.OpenRead(tableFile);
outFile = File.OpenWrite(TEMPORARY_BINARY);

for(i=1; i<=RECORD_COUNT; i++){
  inFile.Read(inByte,0,DOUBLE_KANJI);

  if(i < FIRST_KANJI){
    normalCode = inByte[0];
  }else{
    normalCode = inverted(inByte);
  }// endif

  outByte[0] = inByte[0];
  outByte[1] = inByte[1];

// --- method --- this block rxt string to int  -----------------
  for(int k=0; k <= sequenceLength; k++){
    // Pairs already applied are skipped, so a duplicate normal character can match a later record.
    if(data[k].pleaseCheck()){
    name = data[k].normalCharacter();
    if(normalCode == kanjiCode(name)){
      name = data[k].substituteCharacter();
      substituteCode = kanjiCode(name);
      matched = true;
      data[k].sure();
      break;
      }
      // A false from an earlier pair is cleared again only by a later match.
      matched = false;
    }else{
        matched = false;
    }// end if i
    }// end for

  // A matched record takes its substitute bytes from the table loaded before the edit, so chained
  // pairs do not compound.
  if(matched){
// substitute the "0x08" for "0x2c"
      outByte[2] = table.working(substituteCode,0);
      outByte[3] = table.working(substituteCode,1);
    }else{
      outByte[2] = inByte[2];
      outByte[3] = inByte[3];
    }// end if

  // Every record is written, so the output keeps the input's size and order.
  outFile.Write(outByte,0,DOUBLE_KANJI);
// -----   METHOD ------ this block ends ------------------------
}// end for loop

inFile.Close();
outFile.Close();

// rename "outFile(binary.tmp)" to "binaryName"
stat = renameBinaryFile(binaryName);
// edit tableFile to CS

}catch(IOException e){
// an issue related to the file system on a computer
  Error.handler(e.ToString());
  Console.Error.WriteLine(text);
  stat = false;
}// end try

return stat;
}// end method
//- - - - - - - - - - - The 2nd pattern - - end

}// end class
}// end namespace
