/*
 * Writes an error message to error.txt in the working directory and overwrites the file each time,
 * so only the latest message is kept. A failure to write is stored in a static field instead of
 * being thrown.
 */
using System.IO;
using System.Text;

namespace Hanzen {
    class Error {
        const bool NO_APPENDING = false;
        static  string            messages = "";
        static  IOException i_o_exception;

        public static void handler(string messages) {
            try {
                StreamWriter  sw = new StreamWriter("error.txt", NO_APPENDING, Encoding.Default);
                sw.WriteLine(messages);
                sw.Close();
            } catch (IOException e) {
                i_o_exception = e;
            }
        }

        public Error(string m) {
            messages = m;
            handler(messages);
        }

        public string info() {
            string info = messages;
            info += " | ";
            // A null exception adds nothing after the separator.
            info += i_o_exception?.ToString();
            return info;
        }
    }
}
