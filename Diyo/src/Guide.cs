/*
 * Prints the program name with a version number, then a blank line and one usage line for each
 * command-line form. When comments is true each form carries a short note; otherwise the forms are
 * shown bare.
 */
using System;

namespace Diyo {
    class Guide {
        /*-------------------------------------------*
         * Guide                                     *
         *-------------------------------------------*/
        private const int   ERROR_CODE   = 1;
        private const string EMPTY          = "";

        public int versionGuide(double versionNumber,
                                bool comments) {
            Console.Write("Diyo C# Version ");
            Console.WriteLine(versionNumber);  
            Console.WriteLine(EMPTY);  
            if (comments) {
                    Console.WriteLine("Diyo -f bars.txt     # Edit according to bars.txt ");
                // Main treats -k exactly like -s and -a exactly like -e, though these notes
                // describe them differently.
                Console.WriteLine("Diyo -kﾅ -aN         # ﾅ is subsituted with N. ");
                Console.WriteLine("Diyo -kﾅ -aN file    # ﾅ is subsituted with N to produce a binary file. ");
                Console.WriteLine("Diyo -s① -e１       # ① is subsituted with １ and represented in EUC-JP. ");
                Console.WriteLine("Diyo -s① -e１ file  # ① is subsituted with １ to produce a binary file. ");
                Console.WriteLine("Diyo -s① -e１ -w    # -w shows which table Diyo uses. ");
                Console.WriteLine("Diyo -V              # version ");
                Console.WriteLine("Diyo -VC             # version with comments ");
            } else {
                Console.WriteLine("Diyo -f bars.txt     " );
                Console.WriteLine("Diyo -kﾅ -aN         " );
                Console.WriteLine("Diyo -kﾅ -aN file    " );
                Console.WriteLine("Diyo -s① -e１       " );
                Console.WriteLine("Diyo -s① -e１ file  " );
                Console.WriteLine("Diyo -s① -e１ -w    " );
                Console.WriteLine("Diyo -V              " );
                Console.WriteLine("Diyo -VC             " );
            }
            // The result is always 1, and Main exits with it, so -V and -VC end with status 1.
            return ERROR_CODE;
        }
    }    
}
