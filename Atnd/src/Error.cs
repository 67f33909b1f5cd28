/*
 * Writes an error text to error.txt, replacing any earlier contents, and keeps any exception that
 * this write throws in a static field so info can append it later. All state is static, so every
 * instance and every handler call share one message and one stored exception.
 */
using System;
using System.Text;

namespace Atnd
{
    class Error
    {
        private const bool NO_APPENDING = false;
        private static string messages = "";
        private static Exception e;

        public Error(string m)
        {
            messages = m;
            Error.handler (messages);
        }

        /// <summary>
        /// The parameter shadows the static messages field, so direct calls log the text without
        /// changing what info returns; only the constructor updates the field.
        /// </summary>
        public static void handler(string messages)
        {
            try
            {
                 using (System.IO.StreamWriter sw = new System.IO.StreamWriter("error.txt", NO_APPENDING, System.Text.Encoding.Default))
                 {
                      sw.WriteLine(messages);
                 }
            }
            catch (System.IO.IOException e1)
            {
                 e = e1;
            }
            catch (Exception  e1)
            {
                 e = e1;
            }
        }

        /// <summary>
        /// Joins the last message with the stored exception, if a log write has failed.
        /// </summary>
        public string info()
        {
            string message = messages;
            message += " | ";
            message += e?.ToString ();
            return message;
        }
    }
}
