/*
 * Looks for a file that can be read by splitting the Path environment variable with Dividing and
 * trying each field it yields, in order. The last IOException met while trying is kept for
 * errorToString.
 */
using System;
using System.IO;

namespace Hanzen {
    class                    CommandPath {
        const int            FIELD_COUNT = 3000;
        int                  fieldCount;
        IOException          i_o_exception;
        string               line;

        /// <summary>
        /// Opens the file and closes it at once, only to test that it can be read; any failure
        /// gives false.
        /// </summary>
        bool openClose(string fileName) {
            bool is_succeeded = true;
            try {Stream input = File.OpenRead(fileName);
                 input.Close();
            } catch(IOException exception) {
                is_succeeded = false;
                i_o_exception = exception;
            } catch(Exception) {
                // A file that may not be read, or a name that is no path, is passed over too.
                is_succeeded = false;
            }
            return is_succeeded;
        }

        public CommandPath() {
            fieldCount      = FIELD_COUNT;
            // Falls back to the upper-case name when Path is unset; line stays null if neither
            // exists.
            line            = Environment.GetEnvironmentVariable("Path") ?? Environment.GetEnvironmentVariable("PATH");
        }

        public string errorToString() {
            return i_o_exception.ToString();
        }

        public string pathName(string p) {
            string name_list_path; 
            Dividing         divider = new Dividing(line, ';');
            // The count from Dividing replaces fieldCount, so the loop covers only this call's
            // fields. The first field that opens is returned, and "" means none did.
            fieldCount               = divider.fieldsList(p, 
                                                             '\\');
            for(int i = 0; i < fieldCount; i++) {
                 name_list_path = divider.field(i);
                 if(openClose(name_list_path)) {
                     return name_list_path;
                 }
            }
            return "";
        }
    }
}
