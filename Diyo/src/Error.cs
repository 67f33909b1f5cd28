/*
 * Writes error text to error.txt in the current working directory, replacing the file's contents
 * on every call. Other classes call the static handler directly. Constructing an Error stores the
 * message in a static field and logs it. info then joins that stored message with any IOException
 * caught while writing the log. Because both fields are static, info on any instance reports the
 * message from the most recent constructor call.
 */
using System.IO;
using System.Text;

namespace Diyo {
    /*------------------------------------------------------------------*
     * Error                                                            
     *------------------------------------------------------------------*/
    public class Error {
        /*--------------------------------------------------------------*
         *  private fields                                              *
         *--------------------------------------------------------------*/
        private const bool NO_APPENDING=false;
        /// <summary>
        /// Shared across all instances because handler and the fields are static.
        /// </summary>
        static private   string                messages      =  "";
        /// <summary>
        /// Stays null until a write to error.txt throws an IOException. Later successful writes
        /// never clear it, so info can still report an earlier logging failure.
        /// </summary>
        static private  IOException error;
        /*--------------------------------------------------------------*
         *  public methods                                              *
         *--------------------------------------------------------------*/
        public static void handler(string messages) 
        {
            // APPEND is false, so each call overwrites error.txt and only the last message
            // remains.
            const bool 
                APPEND      = false;
            // The parameter messages hides the static field of the same name, so calling handler
            // directly never changes what info returns.
            try {
                StreamWriter        logExceptions;
                // The relative name resolves against the current working directory, not the folder
                // of the executable.
                logExceptions   =   new StreamWriter("error.txt", 
                                                     APPEND, 
                                                     Encoding.Default);
                logExceptions.WriteLine(messages);
                logExceptions.Close();
            } catch (IOException moreErrors) {
                // The exception is kept so info can report why logging itself failed.
                error  =   moreErrors;
            }
        }
        /*--------------------------------------------------------------*
         *  constructor                                                 *
         *--------------------------------------------------------------*/
        public Error (string m) 
        {
            // This assignment is the only place the static field is set, so every instance's info
            // shows the latest constructed message.
            messages    =   m;
            handler(messages);
        }
        /*--------------------------------------------------------------*
         *  public method                                               *
         *--------------------------------------------------------------*/
        public string info()
        {
            string result;
            result     =   messages;
            result     +=  " | ";
            // When no logging failure has happened, ?. gives null, which adds nothing to the
            // string, so the result ends in " | ".
            result     +=   error?.ToString();
            return result;
        }
        /*--------------------------------------------------------------*
         *  end of Error                                                *
         *--------------------------------------------------------------*/
    }
}
