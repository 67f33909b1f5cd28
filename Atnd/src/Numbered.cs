/*
 * Splits a command-line word into a text part and its trailing run of decimal digits, so -p567
 * gives the part -p and the number 567. Program accepts an option only when the text part equals
 * the flag exactly, which proves that nothing but digits follows it. trimmed_sequence splits the
 * text part once more for ranges, so -i90-123 gives the part -i, the number 123 and the subnumber
 * 90. Digits that fail to convert give -1.
 */
using System;

namespace Atnd
{
    class Numbered
    {
        private const string N_0TO9 = "0123456789";
        private const int NOT_FOUND = -1;
        private const int NOT_CONVERTED = -1;
        private const int TRIMMING = 1;
        private const int FINAL = Int32.MaxValue;
        private const string FINAL_TERM = "2147483647";
        private bool trimmed;
        private int a_length;
        private int final;
        private int non_number_length;
        private int span;
        private int trimmed_sequence_length;
        private string f, ft, pt, s, st;

        private int leadingNumbers(string full) 
        {
            int length = full.Length;
            int index;
            for (index = 0; index < length; index ++)
            {
                int x;
                string a_char = full.Substring (index, 1);
                x = N_0TO9.IndexOf (a_char);
                if (x < 0)
                {
                    break;
                }
            }
            return index;
        }

        /// <summary>
        /// Convert.ToInt32 rejects an empty string and values outside the Int32 range, so -p alone
        /// and -p99999999999 both log to error.txt and give -1.
        /// </summary>
        private int sequence_to_integer(string s)
        {
            int number = NOT_CONVERTED;
            try
            {
                   number = Convert.ToInt32(s);
            }
            catch (System.FormatException e)
            {
                 Error.handler (e.ToString());
            }
            catch (Exception e)
            {
                  Error.handler(e.ToString());
            }
            return number;
        }
            

        /// <summary>
        /// Counts digits backward from the end and stops at the first non-digit: 3 for -p567, and 0
        /// when the word ends in a non-digit.
        /// </summary>
        private int trailingNumbers(string full) 
        {
            int length = full.Length;
            int index;
            int a;
            for (index = 0; index < length; index ++)
            {
                a = length - 1 - index;
                string a_char = full.Substring (a, 1);
                int x = N_0TO9.IndexOf (a_char);
                if (x < 0)
                {
                    break;
                }
            }
            return index;
        }

        /// <summary>
        /// Drops the last character of f, which is the dash in a range, and splits off the digits
        /// before it: for -i90-123, f is -i90-, pt is -i90, st becomes 90 and ft becomes -i. An
        /// empty f makes Substring throw.
        /// </summary>
        public bool trimmed_sequence()
        {
             trimmed_sequence_length = f.Length - 1;
             pt = f.Substring (0, trimmed_sequence_length);
             int termination = this.trailingNumbers (pt);
             if (termination == 0)
             {
                  // With no digits before the dash and the default final of Int32.MaxValue,
                  // nothing is split and false is returned.
                  if (final == FINAL)
                  {
                       trimmed = false;
                  }
                  else
                  {
                       st = s;
                       ft = f;
                       s = final.ToString ();
                       trimmed = true;
                  }
                  
             }
             else
             {
                 span = termination;
                 non_number_length = trimmed_sequence_length - span;
                 st = pt.Substring (non_number_length);
                 ft = pt.Substring (0, non_number_length);
                 trimmed = true;
             }
             return trimmed;
        }

        public Numbered(string a)
        {
             trimmed = false;
             final = FINAL;
             a_length = a.Length;
             span = this.trailingNumbers (a);
             non_number_length = a_length - span;
             s = a.Substring (non_number_length);
             f = a.Substring (0, non_number_length);
        }

        public Numbered(string a, int final)
        {
             trimmed = false;
             this.final = final;
             a_length = a.Length;
             span = this.trailingNumbers (a);
             non_number_length = a_length - span;
             s = a.Substring (non_number_length);
             f = a.Substring (0, non_number_length);
        }

        /// <summary>
        /// After a successful trimmed_sequence the shorter part ft is returned, so -i90-123
        /// compares as -i.
        /// </summary>
        public string parameter()
        {
              if (trimmed)
              {
                  return ft;
              }
              return f;
        }

        public int number()
        {
             return sequence_to_integer (s);
        }

        /// <summary>
        /// Returns -1 unless trimmed_sequence has succeeded.
        /// </summary>
        public int subnumber()
        {
              int sub_number = NOT_CONVERTED;
              if (trimmed)
              {
                  sub_number = sequence_to_integer (st);
              }
              return sub_number;
        }
    }
 }
