/*
 * Prints a window of lines around a target line of a file: the lines before it, the target and the
 * lines after it, optionally prefixed with line numbers. A queue of fixed length holds the most
 * recent lines. It starts full of BELL placeholders, each new line pushes out the oldest, and
 * printing skips placeholders, so a window near the start of the file shows only real lines. After
 * a print the queue is refilled with placeholders.
 */
using System;
using System.Text;
using System.Collections.Generic;

namespace Atnd
{
    class RingBuffer
    {
        private const string EMPTY = "";
        private const string BELL = "\x0007";
        private const string GAP = " ";
        private bool number;
        private Queue<string> ring = new Queue<string>();
        private Encoding encoded;
        private int after;
        private int point;
        private int line_number;
        private int ring_count;
        private delegate string LineNumberFunction(string b);

        public RingBuffer(Encoding e, int a, int before, int p, bool n)
        {
            encoded = e;
            after = a;
            point = p;
            // The queue length equals the window size; -c2 gives 5.
            ring_count = before + 1 + after;
            number = n;
        }

        /// <summary>
        /// line_number advances on every call, and the delegate runs on every line read, so the
        /// prefix matches the file's line number, right-aligned in 10 columns before a bar.
        /// </summary>
        private string lineBeginsWithNumber(string b)
        {
            StringBuilder s = new StringBuilder();
            line_number ++;
            s.Append (string.Format ("{0, 10:D}", line_number));
            s.Append ("|");
            s.Append (b);
            return s.ToString ();
        }

        private string nonnumber(string b)
        {
           return b; 
        }


        private void prepareRing()
        {
           ring.Clear (); 
           for (int index = 0; index < ring_count; index ++)
           {
              ring.Enqueue (BELL);               
           }
        }

        private void showRing()
        {
           foreach (string line in ring) 
           {
              if (BELL.CompareTo (line) != 0)
              {              
                  Console.WriteLine (line);
              }
           }
           return;
        }

        public bool reading(string fileName)
        {
            bool detection = false;
            bool showing = false;
            int lineNumber = 0;
            int count = 0;
            string b = EMPTY;
            LineNumberFunction lnf = nonnumber;
            prepareRing ();
            if (number)
            {
                lnf = lineBeginsWithNumber;
            }

            try
            {
                System.IO.StreamReader reader = new System.IO.StreamReader(fileName, encoded);


                // With lines after the target, printing waits until that many more lines arrive;
                // detection turns on at the target and off again once the window is printed.
                if (after > 0)
                {
                     int afterLines = 0;

                     while (true)
                     {
                          b = reader.ReadLine ();
                          if (b == null)
                          {
                              break;
                          }
                          b = lnf (b);
                          ring.Dequeue ();
                          ring.Enqueue (b);
                          if (detection)
                          {

                             afterLines ++;
                             if (afterLines >= after)
                             {
                                 showRing();
                                 prepareRing ();
                                 showing = true;
                                 afterLines = 0;
                                 detection = false;
                             }
                          }

                          lineNumber ++;
                          // lineNumber only rises, so the target matches at most once and count
                          // ends as 0 or 1.
                          if (lineNumber == point)
                          {
                              detection = true;
                              count ++;
                          }
                     }
                }
                else
                {

                     while (true)
                     {
                          b = reader.ReadLine ();
                          if (b == null)
                          {
                              break;
                          }
                          b = lnf (b);
                          ring.Dequeue ();
                          ring.Enqueue (b);
                          lineNumber ++;
                          if (lineNumber == point)
                          {
                              detection = true;
                              count ++;
                              showRing();
                              prepareRing ();
                              showing = true;
                          }
                     }
                }

                reader.Close();

                // When the input ends before the lines after the target arrive, the partial window
                // is still printed, less the oldest lines that those missing lines would have pushed
                // out.
                if (detection)
                {
                    if (! showing)
                    {
                        for (int missing = after - (lineNumber - point); missing > 0; missing --)
                        {
                            ring.Dequeue ();
                        }
                        showRing ();
                        showing = true;
                    }
                }
                else 
                {
                   // A printed window left detection false, so count restores the result; a file
                   // shorter than point prints nothing and returns false.
                   detection = count > 0;
                }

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

    }
}
