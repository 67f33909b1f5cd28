/*
 * Loads a file as bytes and scans them for line feeds to learn the line count and the longest
 * line. It then reads the file again as text to print one line, optionally after a length report,
 * or to list the lines whose separator count differs from the first line's. The constructor runs
 * the scan, so lineCount, maximumLineLength and lineNumber are set before any reading call, and
 * checkBufferSize shows whether loading failed. The buffer field is shared: the constructor fills
 * it with the file, while counting and reading(int) overwrite it with one encoded line before
 * calling maximumSpan(int, int).
 */
using System;
using System.Text;

namespace Atnd
{
    class Line
    {
        private const int NOT_FOUND = -1;
        private const int SEPARATOR_SIZE = 1;
        private const long FILE_ERROR = -1L;
        private const int BUFFER_SIZE_ERROR = -1;
        private const int LINE_COUNT_ERROR = -1;
        private const string EMPTY = "";
        private bool measure;

        /// <summary>
        /// True once a CR byte appears before the first LF; the first line's terminator then counts
        /// as two bytes.
        /// </summary>
        private bool carriageReturn;
        private byte[] buffer;
        /// <summary>
        /// File length in bytes, or -1 after a failed fileSize; maximumSpan() scans exactly this
        /// many bytes of buffer.
        /// </summary>
        private int bufferSize;
        private int field_count;
        private int lineCount, lineNumber = 1;
        private int maximum;
        private int newLineLength;
        /// <summary>
        /// The 1-based target line; a value below 1 never equals a line count, so the reading
        /// methods run to end of file.
        /// </summary>
        private int point;
        private int maximumLineLength;
        private int[] fieldLengthCount = new int[2];
        private Encoding encoded;
        private string fileName;

        /// <summary>
        /// Takes the first line's separator count as the reference and prints each later line whose
        /// count differs, so a file whose lines all agree prints nothing. Example with ',' over the
        /// lines a,b then c then d,e: the reference is 1 and only c is printed. Each line is
        /// re-encoded with the file's encoding so that separators are matched as bytes.
        /// </summary>
        public bool counting(int separator)
        {
 
            bool detection = false;
            int count;
            string b = EMPTY;

            try
            {
                System.IO.StreamReader reader = new System.IO.StreamReader(fileName, encoded);
                b = reader.ReadLine();
                // An empty file has no reference line, so nothing is compared.
                if (b == null)
                {
                     return false;
                }
                // Separators are counted in the encoded bytes of each line.
                buffer = encoded.GetBytes(b);
                fieldLengthCount = maximumSpan(separator, buffer.Length);
                count = fieldLengthCount[1];

                while (true)
                {
                     b = reader.ReadLine();
                     if (b == null)
                     {
                         break;
                     }
                     buffer = encoded.GetBytes(b);
                     fieldLengthCount = maximumSpan(separator, buffer.Length);
                     field_count = fieldLengthCount[1];
                     if (field_count != count)
                     {
                             Console.WriteLine (b);
                     }
                }

                reader.Close();
            }
            catch (System.IO.IOException e)
            {
                // IO failures name the file on standard error; every failure is logged to
                // error.txt through Error.handler instead of being thrown.
                Console.Error.WriteLine (fileName);
                Error.handler (e.ToString());
            }
            catch (Exception e)
            {
                Error.handler (e.ToString());
            }
            return detection;
        }


        /// <summary>
        /// Reads text lines up to the point-th and prints it, after the -LF report, whose figures
        /// come from the constructor's byte scan rather than from this text pass. If the file has
        /// fewer than point lines, b ends as null, an empty line is printed and false is returned.
        /// </summary>
        public bool reading()
        {
            bool detection = false;
            int count = 0;
            string b = EMPTY;

            try
            {
                System.IO.StreamReader reader = new System.IO.StreamReader(fileName, encoded);

                do
                {
                     b = reader.ReadLine();
                     if (b == null)
                     {
                          break;
                     }
                     count ++;

                } while (count != point);

                if (count == point)
                {
                      detection = true;
                }
                reader.Close();
                if (measure)
                {
                   Console.Write (fileName);
                   Console.Write (": ");
                   // lineCount counts a final line with no trailing LF too.
                   Console.Write (lineCount);
                   if (lineCount == 1)
                   {
                       Console.WriteLine (" line");
                   }
                   else
                   {
                       Console.WriteLine (" lines");
                   }
                   Console.Write ("maximum LF-to-LF span of ");
                   Console.Write (maximumLineLength);
                   Console.Write (" bytes (line-");
                   Console.Write (lineNumber);
                   Console.WriteLine (")");
                }

                Console.WriteLine (b);
            }
            catch (System.IO.IOException e)
            {
                Console.Error.Write ("StreamReader() error: ");
                Console.Error.WriteLine (fileName);
                Error.handler (e.ToString());
            }
            catch (Exception e)
            {
                Error.handler (e.ToString());
            }
            return detection;

        }

        /// <summary>
        /// Prints the point-th line like reading(), but the -LF report measures separator spans
        /// within that one line only. Example with ',' on a,bb,c: the longest span is 3 and 2 bytes
        /// are reported, the width of bb.
        /// </summary>
        public bool reading(int separator)
        {
            bool detection = false;
            int maximum;
            int count = 0;
            string b = EMPTY;

            try
            {
                System.IO.StreamReader reader = new System.IO.StreamReader(fileName, encoded);

                do
                {
                     b = reader.ReadLine();
                     if (b == null)
                     {
                          break;
                     }
                     count ++;
                } while (count != point);

                if (count == point)
                {
                      detection = true;
                }
                reader.Close();
                if (measure)
                {
                   Console.Write (fileName);
                   Console.Write (": ");
                   Console.Write (lineCount);
                   if (lineCount == 1)
                   {
                       Console.WriteLine (" line");
                   }
                   else
                   {
                       Console.WriteLine (" lines");
                   }
                   // When the file is shorter than point, b is null and an empty line is measured.
                   buffer = encoded.GetBytes(b ?? EMPTY);
                   fieldLengthCount = maximumSpan(separator, buffer.Length);
                   // Every span from maximumSpan(int, int) includes one separator byte, which this
                   // subtraction removes.
                   maximum = fieldLengthCount[0] - SEPARATOR_SIZE;
                   Console.Write ("maximum separator-to-separator span of ");
                   Console.Write (maximum);
                   Console.Write (" bytes (line-");
                   Console.Write (point);
                   Console.WriteLine (")");
                }
                Console.WriteLine (b);
            }
            catch (System.IO.IOException e)
            {
                Console.Error.WriteLine (fileName);
                Error.handler (e.ToString());
            }
            catch (Exception e)
            {
                Error.handler (e.ToString());
            }
            return detection;
        }

        /// <summary>
        /// Returns bufferSize, or -1 when the file could not be loaded; with stop set, a negative
        /// size throws instead, which Main uses to abort before any output.
        /// </summary>
        public int checkBufferSize(bool stop)
        {
            int size = BUFFER_SIZE_ERROR;
            if (bufferSize >= 0)
            {
                   size = bufferSize;
            }
            else if (stop)
            {
               string message = string.Format ("checkBufferSize() error: {0:D}", bufferSize);
               throw new Exception (message);
            }
            return size;
        }

        public int checkLineCount(bool stop)
        {
            int count = LINE_COUNT_ERROR;
            if (lineCount >= 0)
            {
                   count = lineCount;
            }
            else if (stop)
            {
                string message = string.Format ("checkLineCount() error: {0:D}", lineCount);
                throw new Exception (message);
            }
            return count;
        }

        public int fieldCount()
        {
             return fieldLengthCount[1];
        }

        /// <summary>
        /// Returns the longest line in bytes including its terminator, and sets lineCount and
        /// lineNumber on the way. The first loop stops at the first LF and fixes the terminator
        /// width from any CR seen so far; the second measures each later line as its distance from
        /// the previous LF, which already covers a CR.
        /// </summary>
        public int maximumSpan()
        {
            int b;
            int count = 0;
            int index;
            int maximum = 0;
            int newArrival = NOT_FOUND;
            carriageReturn = false;
            newLineLength = SEPARATOR_SIZE;

            index = 0;
            while (index < bufferSize)
            {
                 b = buffer[index];
                 switch (b)
                 {
                        case '\x0a' :
                               count ++;
                               if (carriageReturn)
                               {
                                    // Both branches give index + 1, the bytes from offset 0
                                    // through the LF: ab CR LF has its LF at 3, so 3 - 1 + 2 = 4,
                                    // and ab LF has it at 2, so 2 + 1 = 3.
                                    maximum = index - 1 + newLineLength;
                               }
                               else 
                               {
                                    maximum = index + newLineLength;
                               }
                               lineNumber = count;
                               newArrival = index;
                               break; 
                        case '\x0d' :
                               carriageReturn = true;
                               newLineLength = 2;
                               break; 
                 }
                 index ++;
                 // Breaking right after the first LF lets the second loop start on the byte that
                 // follows it.
                 if (newArrival == NOT_FOUND)
                 {
                    continue;
                 }
                 break;
            }

            while (index < bufferSize)
            {
                 b = buffer[index];
                 switch (b)
                 {
                        case '\x0a' :
                               count ++;
                               // For a LF bcd LF the LFs sit at 1 and 5, so the second line
                               // measures 4: its three bytes plus the LF.
                               int length = index - newArrival;
                               // Strictly greater keeps the earliest of several equally long
                               // lines.
                               if (length > maximum)
                               {
                                    maximum = length;
                                    lineNumber = count;
                               }
                               newArrival = index;
                               break; 
                 }
                 index ++;
            }
            // A final line with no trailing LF is measured as if it had one.
            if (bufferSize > 0 && buffer[bufferSize - 1] != '\x0a')
            {
                 count ++;
                 // With no LF at all, newArrival is -1, so a 3-byte file gives 3 - 1 + 1 + 1 = 4.
                 int length = bufferSize - 1 - newArrival + newLineLength;
                 if (length > maximum)
                 {
                      maximum = length;
                      lineNumber = count;
                 }
            }
            // An empty file leaves lineCount and the result at 0.
            lineCount = count;
            return maximum;
        }

        /// <summary>
        /// Returns {longest span, separator count} over buffer[0..size). The first span runs from
        /// the start through the first separator, later spans run from one separator to the next,
        /// and the last from the final separator to the end. A line with no separator gives {0, 0}.
        /// </summary>
        public int[] maximumSpan(int separator, int size)
        {
            int b;
            int count = 0;
            int index;
            int maximum = 0;
            int newArrival = NOT_FOUND;
            int[] value = new int[2];
 
            for (index = 0; index < size; index ++)
            {
                 b = buffer[index];
                 if (b == separator)
                 {
                        count ++;
                        maximum = index + 1;
                        newArrival = index;
                        // Moving index past the separator before the break makes the while loop
                        // resume on the next byte, since the for loop's increment is skipped.
                        index = newArrival + 1;
                        break; 
                 }

            }

            while (index < size)
            {
                 b = buffer[index];
                 if (b == separator)
                 {
                        count ++;
                        int length = index - newArrival;
                        if (length > maximum)
                        {
                              maximum = length;
                        }
                        newArrival = index;
                 }
                 index ++;
            }
            // Example a,bb,c: the spans are 2 and 3, then a tail of 6 - 4 = 2, so {3, 2} is
            // returned.
            if (newArrival != NOT_FOUND && size - newArrival > maximum)
            {
                 maximum = size - newArrival;
            }
            value[0] = maximum;
            value[1] = count;
            return value;
        }

        public int maximumLineSize()
        {
             return maximumLineLength;
        }

        /// <summary>
        /// Same load and scan as the four-argument constructor, with point 1 and no -LF report.
        /// </summary>
        public Line(Encoding e, string f)
        {
            encoded = e;
            fileName = f;
            measure = false;
            point = 1;

            bufferSize = (int)fileSize();
            // A negative size means fileSize failed: buffer stays null, no scan runs, and
            // checkBufferSize reports the failure.
            if (bufferSize >= 0)
            {
                buffer = new byte[bufferSize];
                System.IO.Stream disk = System.IO.File.OpenRead(fileName);
                disk.Read(buffer, 0, bufferSize);
                maximum = maximumSpan();
                newLineLength = (carriageReturn) ? 2 : 1;
                maximumLineLength = maximum - newLineLength;
                disk.Close();
            }
        }

        public Line(Encoding e, string f, int p, bool m)
        {
            encoded = e;
            fileName = f;
            measure = m;
            point = p;

            bufferSize = (int)fileSize();
            if (bufferSize >= 0)
            {
                buffer = new byte[bufferSize];
                System.IO.Stream disk = System.IO.File.OpenRead(fileName);
                disk.Read(buffer, 0, bufferSize);
                maximum = maximumSpan();
                newLineLength = (carriageReturn) ? 2 : 1;
                // maximum includes the terminator, so removing its width gives the longest content
                // length: a longest line ab CR LF scans as 4 and is stored as 2.
                maximumLineLength = maximum - newLineLength;
                disk.Close();
            }
        }

        /// <summary>
        /// Opens the file only to take its length; any failure is logged to error.txt and the
        /// method returns -1.
        /// </summary>
        public long fileSize()
        {
            long size = FILE_ERROR;
            try
            {
                 System.IO.FileStream g = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                 size = g.Length;
                 g.Close();
            }
            catch (System.IO.IOException e)
            {
                Console.Error.Write ("FileStream() error: ");
                Console.Error.WriteLine (fileName);
                Error.handler (e.ToString());
            }
            catch (Exception e)
            {
                Error.handler (e.ToString());
            }
            return size;
        }
    }
}
