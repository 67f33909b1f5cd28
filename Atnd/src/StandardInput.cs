/*
 * Prints a window of lines around a target line read from standard input, with the same
 * BELL-filled queue, optional line-number prefix and end-of-input flush that RingBuffer uses for
 * files. Lines come from Console.ReadLine, so their decoding follows the console's input encoding
 * rather than any -e or -8 option. Main uses this class only when no file name is given and the
 * window is longer than one line.
 */
using System;
using System.Text;
using System.Collections.Generic;

namespace Atnd
{
    class StandardInput
    {
        private const string EMPTY = "";
        private const string BELL = "\x0007";
        private const string GAP = " ";
        private bool number;
        private Queue<string> ring = new Queue<string>();
        private int after;
        private int point;
        private int line_number;
        private int ring_count;
        private delegate string LineNumberFunction(string b);

        public StandardInput(int a, int before, int p, bool n)
        {
            after = a;
            point = p;
            // before is folded into the queue length; only after is kept separately, to know how
            // many lines to wait for past the target.
            ring_count = before + 1 + after;
            number = n;
        }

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

        public bool standard_input_output()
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


            // A positive after, from -a or -c, selects this branch; otherwise the window is
            // printed as soon as the target arrives.
            if (after > 0)
            {
                 
                 int afterLines = 0;
                 while (true)
                 {
                     b = System.Console.ReadLine();
                     if (b == null)
                     {
                         break;
                     }
                     b = lnf (b);
                     ring.Dequeue ();
                     ring.Enqueue (b);
                     // The after-line count starts on the line following the target, because
                     // lineNumber is compared with point only after this check.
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
                           b = System.Console.ReadLine();
                           if (b == null)
                           {
                               break;
                           }
                           b = lnf (b);
                           ring.Dequeue ();
                           ring.Enqueue (b);
                           lineNumber ++;
                           // Empty input, or fewer lines than point, leaves the queue unprinted
                           // and the result false.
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
            // Flushes a window that the end of the input cut short, less the oldest lines that the
            // missing lines would have pushed out.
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
                 // A completed window reset detection, so count, which is at most 1, decides the
                 // result.
                 detection = count > 0;
            }

            return detection;
        }



    }
}
