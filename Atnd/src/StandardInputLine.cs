/*
 * Reads all of standard input, keeps the point-th line and prints it, preceded under -LF by the
 * line count and the longest line. Lengths are code page 932 byte counts without the line
 * terminator, whatever encoding option was given.
 */
using System;
using System.Text;

namespace Atnd
{
    class StandardInputLine
    {
        private const string EMPTY = "";
        private bool measure;
        private int point;

        public bool standard_input_output(string label)
        {
            bool detection = false;
            Encoding e = Encoding.GetEncoding (932);
            int maximumBytes = 0;
            // Starting at 1 makes empty input report line-1 with 0 bytes; the strict comparison
            // below keeps the earliest of equally long lines.
            int maximumLine = 1;
            int currentBytes = 0;
            int currentLine = 0;
            string b = EMPTY;
            string c = EMPTY;

            while (true)
            {
                b = System.Console.ReadLine();
                if (b == null)
                {
                     break;
                }
                currentLine ++;
                if (currentLine == point)
                {
                    detection = true;
                    c = b;
                }
                currentBytes = e.GetByteCount (b);
                if (currentBytes > maximumBytes)
                {
                    maximumLine = currentLine;
                    maximumBytes = currentBytes;
                }
            }

            if (measure)
            {
               Console.Write (label);
               Console.Write (": ");
               Console.Write (currentLine);
               if (currentLine == 1)
               {
                  Console.WriteLine (" line");
               }
               else
               {
                  Console.WriteLine (" lines");
               }
               Console.Write ("maximum LF-to-LF span of ");
               Console.Write (maximumBytes);
               Console.Write (" bytes (line-");
               Console.Write (maximumLine);
               Console.WriteLine (")");
            }

            // c stays empty when the input has fewer than point lines, so an empty line is printed
            // and false is returned.
            Console.WriteLine (c);
            return detection;
        }

        public StandardInputLine(int p,  bool m)
        {
             measure = m;
             point = p;
        }
    }
}
