/*
 * Parses the command-line words into options and a file name, then picks one of five output paths:
 * a line window over standard input, a single line with length figures over standard input, a line
 * window over a file, a field-count check, or a single file line with LF or separator figures.
 * Option values reach Line, RingBuffer, StandardInput or StandardInputLine through their
 * constructors. Each path returns whether the target line was found, and that becomes exit status
 * 0 or 1. A word that no option claims becomes the file name, and a later such word replaces an
 * earlier one.
 */
using System;
using System.Text;

namespace Atnd
{
   class Program
   {
        /// <summary>
        /// Looks s up in a table of three-character entries, so the match position divided by 3 is
        /// the value: x2C sits at 132 and gives 44. Every entry starts with x, so a match can only
        /// begin on an entry boundary. A string not in the table gives -1 / 3, which integer
        /// division makes 0.
        /// </summary>
        private static int hexadecimal_to_integer(string s)
        {
            string cp = "x00x01x02x03x04x05x06x07x08x09x0Ax0Bx0Cx0Dx0Ex0Fx10x11x12x13x14x15x16x17x18x19x1Ax1Bx1Cx1Dx1Ex1Fx20x21x22x23x24x25x26x27x28x29x2Ax2Bx2Cx2Dx2Ex2Fx30x31x32x33x34x35x36x37x38x39x3Ax3Bx3Cx3Dx3Ex3Fx40x41x42x43x44x45x46x47x48x49x4Ax4Bx4Cx4Dx4Ex4Fx50x51x52x53x54x55x56x57x58x59x5Ax5Bx5Cx5Dx5Ex5Fx60x61x62x63x64x65x66x67x68x69x6Ax6Bx6Cx6Dx6Ex6Fx70x71x72x73x74x75x76x77x78x79x7Ax7Bx7Cx7Dx7Ex7Fx80x81x82x83x84x85x86x87x88x89x8Ax8Bx8Cx8Dx8Ex8Fx90x91x92x93x94x95x96x97x98x99x9Ax9Bx9Cx9Dx9Ex9FxA0xA1xA2xA3xA4xA5xA6xA7xA8xA9xAAxABxACxADxAExAFxB0xB1xB2xB3xB4xB5xB6xB7xB8xB9xBAxBBxBCxBDxBExBFxC0xC1xC2xC3xC4xC5xC6xC7xC8xC9xCAxCBxCCxCDxCExCFxD0xD1xD2xD3xD4xD5xD6xD7xD8xD9xDAxDBxDCxDDxDExDFxE0xE1xE2xE3xE4xE5xE6xE7xE8xE9xEAxEBxECxEDxEExEFxF0xF1xF2xF3xF4xF5xF6xF7xF8xF9xFAxFBxFCxFDxFExFF";
            int index1 = cp.IndexOf(s);
            int value = index1 / 3;
            return value;
        }
 
        /// <summary>
        /// Reads the separator at position q of an -s word, where q is 2, just past -s. A q below 0
        /// or past the end gives a comma; a backslash followed by another character selects an
        /// escape; any other character is looked up in the tables below.
        /// </summary>
        private static char punctuation(string s,  int q)
        {
            char c;
            char mark = ',';
            int length = s.Length;
            int value;
             
            if (q < 0)
            {
                   return ',';
            }

            if (q < s.Length)
            {
                   c = s[q];
            }
            else
            {
                 return ',';
            }
            // A backslash that ends the text is the separator itself.
            if (c == '\\' && q + 1 < length)
            {
                   q ++;
                   c = s[q];
                   string h;
                   // l gives the pipe, t the tab, s the space, A and v the angle brackets, and x a
                   // hexadecimal code; letters with no case give a comma.
                   switch (c)
                   {
                       case 'l' :
                            return '|';
                       case 'A' :
                            return '<';
                       case 'Í' :
                            return '<';
                       case 't' :
                            return '\t';
                       case 'v' :
                            return '>';
                       case 's' :
                            return ' ';
                       case 'x' :
                            // Needs three characters, such as "x2C"; a shorter tail gives ','.
                            if (q + 3 > length)
                            {
                                 return ',';
                            }
                            h = s.Substring(q, 3);
                            // Example: -s\x2C takes h as x2C, which the table turns into 44, the
                            // comma.
                            value = 0xffff & hexadecimal_to_integer (h);
                            mark =  (char) value;
                            return mark;
                       default :
                            return ',';
                  }
             }
             // The result is the character's position in latin + ankana, which is its code page 932
             // byte.
             string latin = "" +
                "                                 !\"#$%&'()*+,-./" +
                "0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[\\]^_`" +
                "abcdefghijklmnopqrstuvwxyz{|}~";
             string ankana = "" +
                "                                  " +
                "｡｢｣､･ｦｧｨｩｪｫｬｭｮｯｰｱｲｳｴｵｶｷｸｹｺｻｼｽｾｿﾀﾁﾂﾃﾄﾅ" +
                "ﾆﾇﾈﾉﾊﾋﾌﾍﾎﾏﾐﾑﾒﾓﾔﾕﾖﾗﾘﾙﾚﾛﾜﾝﾞﾟ";
                // The search starts at 32, past the padding, so a space gives 32. Not found gives -1,
                // which masks to 0xFFFF.
                value = 0xffff & (latin + ankana).IndexOf (c, 32); 
                mark = (char) value;
             return mark;
        }

        static void Main(string[] args)
        {
            // Code-page encodings such as 932 and EUC-JP come from CodePagesEncodingProvider, so
            // it is registered before any GetEncoding call here or in StandardInputLine; on .NET
            // Core those lookups throw without it.
            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
            bool fieldCheck = false;
            bool number = false;
            bool detection = false;
            bool measure = false;
            // A line feed means no -s was given, which later selects reading() over
            // reading(separator).
            char separator = '\n';
            // Code page 932 is the default file encoding.
            Encoding shiftJis = Encoding.GetEncoding (932);
            Encoding character = shiftJis;
            Encoding euc_jp = Encoding.GetEncoding ("euc-jp");
            Encoding utf_8 = Encoding.UTF8;
            int before = 0;
            int after = 0;
            int status = 0;
            int tail = 0;
            int lineCount = 0;
            int subnumber = 0;

            Guide guide;
            int first = 1;
            // line is the target line shared by every path; windowLength is the number of lines to
            // show, and any value above 1 routes to a window class.
            int line = 1;
            int windowLength = 1;

            int subPoint = 1;
            Numbered numbered;
            string aFileName = "";
            // Name printed in the -LF report for standard input; -= replaces it.
            string label = "stdin";
            int length;
            StandardInput standardInput;
            StandardInputLine standardInputLine;
            Line aLine;
            RingBuffer aBuffer;

            foreach (string w in args) 
            {

                  // Exact-match flags are handled first, and continue skips the prefix checks
                  // below, which would otherwise take the word as a file name.
                  switch (w) {
                      case "-f": 
                            fieldCheck = true;
                            continue;

                      case "-e":
                            character = euc_jp;
                            continue;

                      // -LF sets the measure flag that Line and StandardInputLine receive.
                      case "-LF": 
                            measure = true;
                            // Setting windowLength to 1 drops any window given by an earlier -a,
                            // -b, -c, -h or -i word, while one given after -LF still counts, so
                            // word order matters.
                            windowLength = 1;
                            continue;

                      case "-n": 
                            number = true;
                            continue;

                      case "-8":
                            character = utf_8;
                            continue;

                      case "-VC": 
                            guide = new Guide();
                            status = guide.versionGuide (1.03, true);
                            // Exit ends the process here, so words after -V or -VC are never read.
                            System.Environment.Exit(status);
                            continue;

                      case "-V": 
                            guide = new Guide();
                            status = guide.versionGuide (1.03, false);
                            System.Environment.Exit(status);
                            continue;

                  }
                      
                // The prefix options share one pattern: Numbered splits the word, and only when
                // the text part is exactly the flag are the digits taken. Otherwise the value is
                // reset to its default and the word falls through to the later checks. An empty or
                // unconvertible number comes back as -1 and is replaced by the option's default.
                subPoint = w.IndexOf ("-a");
                if (subPoint == 0)
                {
                         numbered = new Numbered (w);
                         after = numbered.number();
                         if ("-a".CompareTo (numbered.parameter()) == 0)
                         {
                              if (after == -1)
                              {
                                  after = 0;
                              }
                              // A window longer than 1 line selects the ring-buffer path.
                              windowLength = before + 1 + after;
                              continue;
                         }
                         after = 0;
                 }

                 subPoint = w.IndexOf ("-b");
                 if (subPoint == 0)
                 {
                         numbered = new Numbered (w);
                         before = numbered.number();
                         if ("-b".CompareTo (numbered.parameter()) == 0)
                         {
                              if (before == -1)
                              {
                                  before = 0;
                              }
                              windowLength = before + 1 + after;
                              continue;
                         }
                         before = 0;
                 }

                 subPoint = w.IndexOf ("-c");
                 if (subPoint == 0)
                 {
                         numbered = new Numbered (w);
                         before = numbered.number();
                         if ("-c".CompareTo (numbered.parameter()) == 0)
                         {
                              if (before == -1)
                              {
                                  before = 0;
                              }
                              // -c sets both sides, so -c4 makes a window of 4 + 1 + 4 = 9 lines
                              // around the target.
                              after = before;
                              windowLength = before + 1 + after;
                              continue;
                         }
                         before = 0;
                  }
                 subPoint = w.IndexOf ("-h");
                 if (subPoint == 0)
                 {
                          numbered = new Numbered (w);
                          line = numbered.number();
                          if ("-h".CompareTo (numbered.parameter()) == 0)
                          {
                               if (line == -1)
                               {
                                  line = 1;
                               }
                               after = 0;
                               before = line - 1;
                               windowLength = before + 1 + after;
                               continue;
                          }
                          line = 1;
                  }
                  subPoint = w.IndexOf ("-i");
                  if (subPoint == 0)
                  {
                          numbered = new Numbered (w);
                          first = numbered.number();
                          if (numbered.trimmed_sequence())
                          {
                               subnumber = numbered.subnumber();
                               if ("-i".CompareTo (numbered.parameter()) == 0)
                               {
                                   if (subnumber == -1)
                                   {
                                        subnumber = 0;
                                        first = 1;
                                   }
                                   before = first - subnumber;
                                   if (before >= 0)
                                   {
                                         after = 0;
                                         line = first;
                                         windowLength = before + 1 + after;
                                         continue;
                                   }
                                   before = 0;
                             }
                          }
                          subnumber = 0;
                          first = 1;
                  }
                  subPoint = w.IndexOf ("-=");
                  if (subPoint == 0)
                  {
                         // The label is everything after -=, so -=DIR gives DIR.
                         subPoint = subPoint + 2;
                         label = w.Substring (subPoint);
                  }
                  else
                  {
                        subPoint = w.IndexOf ("-p");
                        if (subPoint == 0)
                        {
                               numbered = new Numbered (w);
                               line = numbered.number();
                               if ("-p".CompareTo (numbered.parameter()) == 0)
                               {
                                   if (line == -1)
                                   {
                                        line = 1;
                                   }
                                   // -p changes only the target, so it combines with any window
                                   // option in either order.
                                   continue;
                               }
                               line = 1;
                       }

                       subPoint = w.IndexOf ("-s");
                       if (subPoint == 0)
                       {
                                // Position 2 is the first character after -s; punctuation returns
                                // a comma when nothing follows.
                                separator = punctuation (w, 2);
                       }
                       else
                       {
                                subPoint = w.IndexOf ("-t");
                                if (subPoint == 0)
                                {
                                      numbered = new Numbered (w);
                                      tail = numbered.number();
                                      if ("-t".CompareTo (numbered.parameter()) == 0)
                                      {
                                           if (tail == -1)
                                           {
                                                   tail = 0;
                                           }
                                           continue;
                                      }
                                      tail = 0;
                                }
                                // Reached by any word that no earlier check claimed, including
                                // malformed option words.
                                aFileName = w;
                       }
                  }
              }
              length = aFileName.Length;
              if (length == 0)
              {
                  // With no file, a window reads standard input through StandardInput, and
                  // anything else goes through StandardInputLine. Neither receives the -e or -8
                  // encoding, and -f, -s and -t have no effect here.
                  if (windowLength > 1)
                  {
                         standardInput = new StandardInput(after, before, line, number);
                         detection = standardInput.standard_input_output ();
                  }
                  else
                  {
                        standardInputLine = new StandardInputLine(line, measure);
                        detection = standardInputLine.standard_input_output(label);
                  }
                  status = (detection) ? 0 : 1;
                  System.Environment.Exit(status);
             }
             // The constructor reads and scans the whole file before any path is chosen, so
             // lineCount is ready for -t.
             aLine = new Line (character, aFileName, line, measure);
             try
             {
                    // checkBufferSize throws when the file could not be opened; the exception text
                    // goes to standard output and the program exits with 1.
                    aLine.checkBufferSize(true); 
                    lineCount = aLine.checkLineCount(true);
             }
             catch (Exception e)
             {
                     System.Console.WriteLine(e.ToString());
                     System.Environment.Exit(1);
             }
            
             // -tN shows the last N lines. lineCount is the file's line count, and the window ends
             // at that last line. For -t9 on a 100-line file: line = 100, before = 8.
             if (tail > 0)
             {
                  line = lineCount ;
                  before = tail - 1;
                  after = 0;
                  windowLength = before + 1 + after;
             }

             // A window or tail wins first, then -f, then the default line-feed separator, and
             // last a custom -s separator; -n affects only the window path.
             if (windowLength > 1 || tail > 0)
             {
                        aBuffer = new RingBuffer (character, after, before, line, number);
                        detection = aBuffer.reading (aFileName);
             }
             else if (fieldCheck) 
             {
                      detection = aLine.counting(separator);
             }
             else if (separator == '\n')
             {
                      detection = aLine.reading();
             }
             else 
             {
                      detection = aLine.reading(separator);
             }


             status = (detection) ? 0 : 1;
             System.Environment.Exit(status);
         }
   }
}
