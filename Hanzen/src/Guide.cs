/*
 * Prints the program's version and a usage summary, with or without notes, and returns an exit
 * code.
 */
using System;

namespace Hanzen {
    class               Guide {
        const int     ERROR_CODE = 1;
        const string  EMPTY = "";
        /// <summary>
        /// Always returns 1, and Main passes that to Environment.Exit, so showing the guide ends
        /// the run with a failure code. For example, versionGuide(1.02, false) prints "Hanzen
        /// Version 1.02", a blank line and the six bare command forms.
        /// </summary>
        public int        versionGuide(double versionNumber, 
                                                  bool comments) {
            Console.Write("Hanzen Version ");
            // Writing the double uses the current culture, so the decimal separator can differ
            // between machines.
            Console.WriteLine(versionNumber);
            Console.WriteLine(EMPTY);
            if(comments) {
                Console.
         WriteLine("Hanzen hankaku              # Read hankaku to produce Hanzen.txt ");
                Console.
         WriteLine("Hanzen hankaku zenkaku      # Read hankaku to produce a zenkaku file. ");
                Console.
    WriteLine("Hanzen hankaku -w           # -w shows which table Hanzen uses. ");
                Console.
 WriteLine("Hanzen < hankaku > zenkaku  # Read hankaku to produce a zenkaku file. ");
                Console.
WriteLine("Hanzen -V                   # version "); 
                Console.
WriteLine("Hanzen -VC                  # version with comments ");
} else {
                Console.WriteLine("Hanzen hankaku              ");
                Console.WriteLine("Hanzen hankaku zenkaku      ");
                Console.WriteLine("Hanzen hankaku -w           ");
                Console.WriteLine("Hanzen < hankaku > zenkaku  ");
                Console.WriteLine("Hanzen -V                   "); 
                Console.WriteLine("Hanzen -VC                  ");
            }
            return ERROR_CODE;
        }
    }
}
