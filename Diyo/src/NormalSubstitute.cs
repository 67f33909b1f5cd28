/*
 * Holds one pair from the bars file: the character to find and its replacement. It also keeps a
 * flag that Editing clears through sure once the pair has been used.
 */
namespace Diyo {
    class NormalSubstitute {
        private bool      please_check;
        private string    normal,
                          substitute;
        public  bool pleaseCheck() {
            return please_check;
        }
        public NormalSubstitute(string n, string s, bool p)  {
            normal=n;
            substitute=s;
            please_check=p;
        }
        public string normalCharacter() {
            return normal;
        }
        public string substituteCharacter() {
            return substitute;
        }
        public void sure() {
           please_check=false;
        }
    }
}
