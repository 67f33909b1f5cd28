/*
 * Reads the command line, then edits the table once. With a bars file named after -f it calls
 * editManyRecords; otherwise it calls editRecord with one pair of characters. It exits with 0 on
 * success or 1 on failure. Without arguments, the pair is ⑳ and 廿 and the output is
 * MS932~EUC-JP.bin.
 */
using System;

namespace Diyo {
    /*------------------------------------------------------------------*
     * Program                                                          *
     *------------------------------------------------------------------*/
    class Program {
        /// <summary>
        /// The code-pages provider is registered before anything else, so the code page 932
        /// encoding used by Dividing and Editing can be found.
        /// </summary>
        static void Main(string[] args) {
            /*------------------------------------------------------------------*
             *  Main                                                            *
             *------------------------------------------------------------------*/
            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
            bool             barsFileNext   = false, 
                             show_which_table   = false;
            Editing          edit           = new Editing();
            Guide            guide          = new Guide();
            int              exitStatus     = 0;
            string           binaryName = "MS932~EUC-JP.bin",
                             prefix         = "";
            string           barsFile       = "";

                              // “Bigger Kakomi”
            string           normalBar      = "⑳",
                             // “ni-ju-u”
                             substituteBar  = "廿";
            
            // Arguments are read left to right, and a later argument overrides an earlier one of
            // the same kind.
            foreach (string param in args) {
                switch (param) {
                case "-f":
                    barsFileNext = true;
                    continue;
                case "-VC":
                    // -V and -VC end the program at once, so arguments after them are never read.
                    exitStatus    = guide.versionGuide(1.02,true);
                    Environment.Exit(exitStatus);
                    continue;
                case "-V":
                    exitStatus    = guide.versionGuide(1.02,false);
                    Environment.Exit(exitStatus);
                    continue;
                case "-w":
                    show_which_table  = true;
                    continue;
                } //switch into.
                // Two-character prefixes carry their character in the third position, e.g. -kﾅ; an
                // argument shorter than three characters is no such prefix.
                prefix   = (param.Length > 2) ? param.Substring(0,2) : "";
                switch (prefix) {
                // Only the third character is taken, so -kab sets a; -a and -e do the same thing,
                // as do -k and -s.
                case "-a":
                    substituteBar  = param.Substring(2, 1);
                    // An option carrying a character cancels a pending -f, so the next bare
                    // argument becomes the output name.
                    barsFileNext   = false;
                    continue;
                case "-e":
                    substituteBar  = param.Substring(2, 1);
                    barsFileNext   = false;
                    continue;
                case "-k":
                    normalBar      = param.Substring(2, 1);
                    barsFileNext   = false;
                    continue;
                case "-s":
                    normalBar      = param.Substring(2, 1);
                    barsFileNext   = false;
                    continue;
                } //switch out of
                // A bare argument names the bars file right after -f and the output file
                // otherwise; a two-character argument such as -x lands here too.
                if (barsFileNext)  {
                    barsFile       = param;
                    barsFileNext   = false;
                } else {    
                    binaryName  = param;
                }
            }
            // A -f given last, with no name after it, leaves barsFile empty, and the program falls
            // back to the single pair.
            if ( barsFile.Length == 0 ) {
                exitStatus = edit.editRecord(normalBar,
                                substituteBar,
                                binaryName,
                                show_which_table) ? 0 : 1;
            } else {
                exitStatus = edit.editManyRecords(barsFile,
                                     binaryName,
                                     show_which_table) ? 0 : 1;
            }
            Environment.Exit(exitStatus);
        }   /*----------------------------------------------------------*
             *    end of Main                                           *
             *----------------------------------------------------------*/
    }
}
