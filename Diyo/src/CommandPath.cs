/*
 * Finds the first directory on the search path that holds a given file name. The constructor reads
 * the path variable once. pathName splits it on semicolons with Dividing, joins each directory to
 * the name with a backslash, and tries to open each result in turn through openClose. It returns
 * the first one that opens, or an empty string. When an open fails with an IOException, that
 * exception is kept so errorToString can show it later.
 */
using System;
using System.IO;

namespace Diyo {
    class CommandPath {
        /* ------------------------------------------------------------ *
         * CommandPath                                                  *
         * ------------------------------------------------------------ */ 
        private const int FIELD_COUNT  =  3000;
        
        private int      fieldCount;
        private string   line;
        IOException      i_o_exception;

        /* ------------------------------------------------------------ *
         * method openClose                                             *
         * ------------------------------------------------------------ */ 
        private bool openClose(string fileName) {
            bool   result    =  true;
            try {  
                    Stream   input;
                    input   =  File.OpenRead(fileName);
                    input.Close();
            } catch(IOException e) {
                result        =  false;
                // Only the last IOException is kept, and a later successful open does not clear
                // it.
                i_o_exception =  e;
            } catch(Exception) {
                // A file that may not be read, or a name that is no path, is passed over too.
                result        =  false;
            }
            return result;
        }
        
        

        /* ------------------------------------------------------------ *
         * constructor                                                  *
         * ------------------------------------------------------------ */ 
        public CommandPath() {
            fieldCount =  FIELD_COUNT;
            // Windows reads environment variable names without regard to case, so the second
            // lookup only matters where case counts.
            line       =  Environment.GetEnvironmentVariable("Path") ?? Environment.GetEnvironmentVariable("PATH");
        }

        /* ------------------------------------------------------------ *
         * method errorToString                                         *
         * ------------------------------------------------------------ */ 
        public string errorToString() {
            return i_o_exception.ToString();
        }
        /* ------------------------------------------------------------ *
         * method pathName                                              *
         * ------------------------------------------------------------ */ 
        public string pathName (string p) {
            string    candidate;

            Dividing  divider = new Dividing(line,
                                                   ';');

            // Each field becomes directory, backslash, name; for example C:\tools becomes
            // C:\tools\MS932~EUC-JP.bin. The returned count bounds the loop, because slots past it
            // in the fresh list are null.
            fieldCount               = divider.fieldsList(p,'\\');
            for (int i=0; i<fieldCount; i++) {
                candidate = divider.field(i);
                if (openClose(candidate)) {
                    return candidate;
                }
            }
            return "";
        }

        /* ------------------------------------------------------------ *
         *   end of CommandPath                                         *
         * ------------------------------------------------------------ */ 
    }   
    
}
