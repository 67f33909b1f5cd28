namespace  Dayu{

  /// <summary>
  /// One rules-file pair: a normal character, its substitute, and whether it has yet to be applied.
  /// </summary>
  class NormalSubstitute{
    bool    please_check;
    string  normal;
    string  substitute;

    public bool pleaseCheck(){
      return please_check;
      }// end method

  public NormalSubstitute(string n,string s,bool p){
  normal  =  n;
  substitute  =  s;
  please_check = p;
  }// end constructor

public string normalCharacter(){
  return normal;
  }// end method

public string substituteCharacter(){
  return  substitute;
  }// end method

  /// <summary>
  /// Marks the pair as applied, so later records no longer match it.
  /// </summary>
  public void sure(){
  please_check = false;
  }// end method

  }// end class
}// end namespace Dayu
