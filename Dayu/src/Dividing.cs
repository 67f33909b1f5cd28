namespace Dayu{
using System.Text;

/// <summary>
/// Splits a line into fields at a separator character, leaving separators inside double quotes as
/// part of the field.
/// </summary>
class Dividing{
//----- class constants -----
  const char   QUOTE = '"';
  /// <summary>
  /// selected is 1-based, so index 0 is never used and the array has fieldCount+1 slots.
  /// </summary>
  const char   SET    = '1';
  const int    FIELD_COUNT = 3000;
  const int    ERROR_CODE = 1;
//----- class variables -----

bool    removeSeparators;
bool[]  selected;
/// <summary>
/// buffer, om and os hold the Shift-JIS bytes of the line and of the field being built.
/// </summary>
byte[]  buffer;
byte[]  om;
byte[]  os;

char    separator;

int     fieldCount;
string  line;
string[] fields_list;

// supply with bits for selecting a field
  string supplyingBits(int fieldCount){
    // Builds a string of fieldCount '1' characters, which selects every field.
    StringBuilder bits_tray = new StringBuilder();
    for(int i=0; i<fieldCount; i++){
      bits_tray.Append(SET);
    // '1'
    }// end for
    return bits_tray.ToString();
  }// end method
//----- class constructors -----
public Dividing(string l,char s){
  fieldCount = FIELD_COUNT;
  fields_list = new string[fieldCount];
  line = l;

  removeSeparators = false;

  selected = new bool[fieldCount+1];
  separator = s;

  char c;
//----
  string bits = supplyingBits(fieldCount);
  for(int i=0; i<fieldCount; i++){
    c = bits[i];
    selected[i+1] = ((c == SET ? true : false) );
  }// end for
  }// end constructor

public Dividing(string l,char s,bool r){
  fieldCount = FIELD_COUNT;
  fields_list = new string[fieldCount];
  line = l;

  removeSeparators = r;

  selected = new bool[fieldCount+1];
  separator = s;

  char c;
//----
  string bits = supplyingBits(fieldCount);
  for(int i=0; i<fieldCount; i++){
    c = bits[i];
    selected[i+1] = ((c == SET ? true : false) );
  }// end for
  }// end constructor

/// <summary>
/// Caller sets the field count; every field is selected.
/// </summary>
public Dividing(string l,int f,char s){
  fieldCount = f;
  fields_list = new string[fieldCount];
  line = l;

  removeSeparators = false;

  selected = new bool[fieldCount+1];
  separator = s;

  char c;
//----
  string bits = supplyingBits(fieldCount);
  for(int i=0; i<fieldCount; i++){
    c = bits[i];
    selected[i+1] = ((c == SET ? true : false) );
  }// end for
  }// end constructor

/// <summary>
/// Caller sets the field count and whether quoted separators are dropped; every field is selected.
/// </summary>
public Dividing(string l,int f,char s,bool r){
  fieldCount = f;
  fields_list = new string[fieldCount];
  line = l;

  removeSeparators = r;

  selected = new bool[fieldCount+1];
  separator = s;

  char c;
//----
  string bits = supplyingBits(fieldCount);
  for(int i=0; i<fieldCount; i++){
    c = bits[i];
    selected[i+1] = ((c == SET ? true : false) );
  }// end for
  }// end constructor

// count    f : the number of fields which you want to cut out
// delimiter  s : a single character which is used as delimiter
public Dividing(string l,string bits,int f,char s){
  fieldCount = f;
  fields_list = new string[fieldCount];
  line = l;

  removeSeparators = false;

  selected = new bool[fieldCount+1];
  separator = s;

  char c;
//----
  for(int i=0; i<fieldCount; i++){
    c = bits[i];
    selected[i+1] = ((c == SET ? true : false) );
  }// end for
  }// end constructor

public Dividing(string l,string bits,int f,char s,bool r){
  fieldCount = f;
  fields_list = new string[fieldCount];
  line = l;

  removeSeparators = r;

  selected = new bool[fieldCount+1];
  separator = s;

  char c;
//----
  for(int i=0; i<fieldCount; i++){
    c = bits[i];
    selected[i+1] = ((c == SET ? true : false) );
  }// end for
  }// end constructor

// .....loverly methods.....

// method for dividing a given line into fields
// the fields of a line are separated by the separator
// when "selected" is "true", a field is put into "fields_list"
public int smashed_to_pieces(){
// long lived variables
  int    field_no = 1;
  int    list_no = 0;
  int    piece_no = 0;
  int    num_bytes;
  bool   quote = false;
  char   element;

  // Bytes are scanned one by one, so a separator must be a single-byte character.
  Encoding shiftJis = Encoding.GetEncoding("Shift-Jis");
  num_bytes = shiftJis.GetByteCount(line);
  buffer = shiftJis.GetBytes(line);
  os = new byte[num_bytes];

  for(int i=0; i<num_bytes; i++){
    // A double-byte character is copied whole, so its second byte is never taken for the quote or
    // the separator.
    if(((0x81 <= buffer[i] && buffer[i] <= 0x9F) || (0xE0 <= buffer[i] && buffer[i] <= 0xFC)) && i+1 < num_bytes){
      if(selected[field_no]){
        os[list_no++] = buffer[i];
        os[list_no++] = buffer[i+1];
        }// end if
      i++;
      continue;
      }// end if
    element = (char)buffer[i];
    if(quote){
      if(element == QUOTE){
// gets a false value
        quote = false;
        // Quote characters are kept in the field text.
        if(selected[field_no]) os[list_no++] = buffer[i];
        }else{
// detects a comma between double quotes
        if(element == separator){
            // With removeSeparators set, separators inside quotes are dropped from the field.
            if(!removeSeparators){
              if(selected[field_no]) os[list_no++] = buffer[i];
              }// end if
          }else{
          if(selected[field_no]) os[list_no++] = buffer[i];
        }// end if
        }// end if
      }else{
// not through double quotes, but through fields off only
      if(element == QUOTE){
// gets a true value
        quote = true;
        if(selected[field_no]) os[list_no++] = buffer[i];
      }else{
        if(element == separator){
          if(selected[field_no]){
          om = new byte[list_no];

          for(int j=0; j<list_no; j++){
            om[j] = os[j];
            }// end for
          // Only selected fields are stored, so piece_no counts stored fields and not field
          // positions.
          fields_list[piece_no++] = shiftJis.GetString(om);
          }// end if
        list_no = 0;
        field_no++;
        // Stops at fieldCount fields, and the rest of the line is ignored.
        if(field_no > fieldCount)break;
      }else{
        if(selected[field_no]) os[list_no++] = buffer[i];
      }// end if
      }// end if
    }// end if
    }// end for

// case of delimiter . . . { field . . . field }
if(list_no > 0){
// fetching the last field of a command line
if(selected[field_no]){
  om = new byte[list_no];

  for(int j=0; j<list_no; j++){
    om[j] = os[j];
    }// end for

  fields_list[piece_no++] = shiftJis.GetString(om);
  }// end if
  }// end if
return piece_no;
}// end method

// the number of fields is delivered as the return value
public int fieldsList(){
  return smashed_to_pieces();
}// end method

// the number of fields is delivered as the return value
public int fieldsList(string extra,char bond){
  int i=smashed_to_pieces();
  int count = 0;
  StringBuilder tray = new StringBuilder();

  foreach(string s in fields_list){
    // Stops after the parsed fields, so unused array slots are never read.
    if(count >= i)break;
    tray = new StringBuilder();
    tray.Append(fields_list[count]);
    tray.Append(bond);
    tray.Append(extra);
    fields_list[count++] = tray.ToString();
  }// end for

  return i;
}// end method

// returns the first field
public string beginning(){
  return fields_list[0];
}// end method

// returns the designated field
public string field(int index){
  return fields_list[index];
  }// end method

// returns the fields joined by the separator
public string unite(){
  int i=smashed_to_pieces();
  int count = 0;
  StringBuilder tray = new StringBuilder();

  foreach(string s in fields_list){
    if(count >= i)break;
    tray.Append(fields_list[count++]);
    tray.Append(separator);
  }// end for

return tray.ToString();
}// end method

// returns all fields set in the array
public string[] pieces(){
  return fields_list;
}// end method
  }// end class
}// end namespace
