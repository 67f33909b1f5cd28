/*
 * Copies a file while cutting a fixed number of bytes from before each line end, writing LF or CR
 * LF as the new line end. Main reads switches and file names, then passes the input name,
 * line-feed count, removal count and line-end choice to RemoveFromLine. Its reading method filters
 * the bytes into a temporary file, then copies that file to the output name. Numbered splits a
 * switch such as -u3 into its text and trailing digits. Error overwrites error.txt with the latest
 * failure text.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;

namespace Rufeol
{

class Program
   {
   const double VERSION = 1.01;

   /// <summary>
   /// Arguments are checked in order: the fixed switches, then the numbered prefixes -x, -w and -u,
   /// and anything left is a file name. -V and -VC exit at once, so any later arguments are
   /// ignored.
   /// </summary>
   static void Main(string[] args)
      {
      bool carriageReturn   = false;
      bool fileNameExpected = true;
      Guide guide = new Guide();
      int status = 0;
      // Number of LFs that make up one line end; 1 means every LF ends a line.
      int fullLevel = 1;
      int position = -1;
      // Bytes dropped before each counted LF, not counting that LF itself.
      int removal = 1;
      Numbered numbered;
      // Defaults used when the arguments give no input or output name.
      string from = @"C:\sjisEUCjpCS\readme.txt";
      string to   = "draft.txt";
      RemoveFromLine removeFromLine;

      foreach ( string arg in args )
          {
          switch ( arg )
              {
              case "-r":
              carriageReturn   = true;
              continue;

              case "-CRLF":
              carriageReturn   = true;
              continue;

              case "-VC":
              status = guide.versionGuide( VERSION, true );
              System.Environment.Exit( status );
              continue;

              case "-V":
              status = guide.versionGuide( VERSION, false );
              System.Environment.Exit( status );
              continue;

              default:
              break;
              }

          position = arg.IndexOf("-x");

          if ( position == 0 )
             {
             // For -x2 the parameter is -x and number() is 2; a bare -x has no digits, so number()
             // gives -1 after logging the conversion failure to error.txt.
             numbered = new Numbered( arg );
             fullLevel = numbered.number();

             // An argument such as -xyz keeps its letters in the parameter, so it fails this test,
             // resets fullLevel and goes on to the later checks, possibly ending up as a file
             // name.
             if ( "-x".CompareTo( numbered.parameter() ) == 0 )
                {
                if ( fullLevel == -1 ) fullLevel = 1;
                carriageReturn = true;
                // -x2 gives fullLevel 2 and removal 3: in double-spaced CR LF text the CR, LF and
                // CR before the second LF are dropped with that LF, so each pair collapses into
                // one CR LF.
                removal = fullLevel * 2 - 1;
                continue;
                }
             else
               fullLevel = 1;
             }

          position = arg.IndexOf( "-w" );

          if ( position == 0 )
             {
             numbered = new Numbered( arg );

             fullLevel = numbered.number();

             // -w only sets the line-feed count; removal and the line-end choice keep whatever
             // earlier switches set.
             if ( "-w".CompareTo( numbered.parameter() ) == 0 )
                {
                if ( fullLevel == -1 ) fullLevel = 1;
                continue;
                }
             else
                fullLevel = 1;
             }

     position = arg.IndexOf( "-u" );

     if ( position == 0 )
        {
         numbered = new Numbered( arg );

         // Whichever of -x and -u comes last decides removal.
         removal = numbered.number();

             if ( "-u".CompareTo( numbered.parameter() ) == 0 )
                {
                if ( removal == -1 ) removal = 1;
                continue;
                }
             else
                removal = 1;
             }

          // The first name is the input; each later name replaces the output name.
          if  (  fileNameExpected )
              {
              from = arg;
              fileNameExpected = false;
              }
          else
              {
              to = arg;
              }
           }

      // The exit status is reading's return code: 0 on success, 1 on an I/O failure.
      removeFromLine = new RemoveFromLine( from, fullLevel, removal, carriageReturn );
      status = removeFromLine.reading( to );
      System.Environment.Exit( status );
      }//  Main
}// class Program


class Guide
   {
   const int ERROR_CODE   = 1;
   const string EMPTY     = "";

   /// <summary>
   /// Prints the version and the usage lines, with explanations when comments is true; it returns
   /// 1, so Main exits with status 1 after -V or -VC.
   /// </summary>
   public int versionGuide( double versionNumber, bool comments )
       {
       Console.Write("Rufeol C# Version ");
       Console.WriteLine(versionNumber);
       Console.WriteLine( EMPTY );

       if ( comments )
          {
          Console.WriteLine("Rufeol -u3 text      # Remove 3 unnecessary characters from every end of line. ");
          Console.WriteLine("Rufeol -u3 text new  # Read text to produce a new file. ");
          Console.WriteLine("Rufeol -u3 -r text   # Every line includes 0Dh. ");
          Console.WriteLine("Rufeol -u3 -w2 text  # Read a double-spaced text to produce a draft. ");
          Console.WriteLine("Rufeol -x2 text      # Read a double-spaced text to produce a draft. ");
          Console.WriteLine("Rufeol -V            # version ");
          Console.WriteLine("Rufeol -VC           # version with comments ");
          }
       else
          {
          Console.WriteLine("Rufeol -u3 text      ");
          Console.WriteLine("Rufeol -u3 text new  ");
          Console.WriteLine("Rufeol -u3 -r text   ");
          Console.WriteLine("Rufeol -u3 -w2 text  ");
          Console.WriteLine("Rufeol -x2 text      ");
          Console.WriteLine("Rufeol -V            ");
          Console.WriteLine("Rufeol -VC           ");
          }
       return ERROR_CODE;
       }
   }// class Guide


public class Error
   {
   const bool NO_APPENDING = false;
   static string messages  = "";
   static IOException i_o_exception = null;

   /// <summary>
   /// Overwrites error.txt in the system default encoding, so only the latest message survives; a
   /// failed write keeps its IOException for info instead of throwing. This static call does not
   /// change the stored messages; only the constructor sets it.
   /// </summary>
   public static void handler( string messages )
       {
       try
          {
           StreamWriter writer = 
              new StreamWriter("error.txt", NO_APPENDING, Encoding.Default);
           writer.WriteLine( messages );
           writer.Close();
           }
        catch ( IOException i_o_e )
           {
           i_o_exception = i_o_e;
           }
        }

      public Error( string m )
          {
          messages = m;
          handler( messages );
          }

/// <summary>
/// Joins the constructor's message and the text of the last write failure; with no failure the text
/// ends after the separator.
/// </summary>
public string info()
       {
       string s = messages;

       s += " | ";
       s += i_o_exception?.ToString();

       return s;
       }

}// class Error


/// <summary>
/// Splits a string into f, everything before its trailing run of decimal digits, and s, that run;
/// for -u3 they are -u and 3, for -x they are -x and an empty string.
/// </summary>
class Numbered
   {
   const int    FINAL         = int.MaxValue;
   const int    NOT_CONVERTED = -1;
   const int    NOT_FOUND     = -1;
   const int    TRIMMING      =  1;
   const string FINAL_TERM    = "2147483647";
   const string N_0TO9        = "0123456789";

   bool trimmed        = false;

   int a_length;
   /// <summary>
   /// Stays int.MaxValue unless the two-argument constructor sets it; trimmed_sequence treats that
   /// value as having no fallback number.
   /// </summary>
   int final           = FINAL;
   int non_number_length;
   int span;
   int trimmed_sequence_length;

   string f;
   string ft;
   string pt;
   string s;
   string st;

   /// <summary>
   /// Counts the digits at the start of full, stopping at the first non-digit; for 12ab it returns
   /// 2.
   /// </summary>
   int leadingNumbers( string full )
       {
       int    a      = full.Length;
       int    i      = 0;

       for ( ; i < a; ++i )
               {
               string s = full.Substring(i, 1);
               int    digit  = N_0TO9.IndexOf( s );

               if ( digit < 0 ) break;
               }

       return i;
       }

   /// <summary>
   /// Returns -1 for an empty digit string or one above int.MaxValue, after logging the exception
   /// to error.txt.
   /// </summary>
   int sequence_to_integer( string s )
       {
       int decimal_number = NOT_CONVERTED;

       try
           {
           decimal_number = System.Convert.ToInt32( s );
           }
       catch ( FormatException e )
           {
           Error.handler( e.ToString() );
           }
       catch ( OverflowException e )
           {
           Error.handler( e.ToString() );
           }

       return decimal_number;
       }

   /// <summary>
   /// Walks back from the last character; for ab12 it returns 2, and for an all-digit string its
   /// whole length.
   /// </summary>
   int trailingNumbers( string full )
      {
      int    a          = full.Length;
      int    i, j, offs;

      for ( i = 0; i < a; ++ i )
              {
              j        = a - 1 - i;
              string s = full.Substring( j, 1 );
              offs     = N_0TO9.IndexOf( s );

              if ( offs < 0 ) break;
              }

      return i;
      }

   /// <summary>
   /// Looks for a second number just before the last character of f: for ab12c, pt is ab12, so st
   /// becomes 12, ft becomes ab and subnumber returns 12. With no digits there, a set final
   /// replaces s while st and ft keep the old s and f. f must not be empty, since its last
   /// character is cut off.
   /// </summary>
   public bool trimmed_sequence()
       {
       trimmed_sequence_length = f.Length - 1;
       pt = f.Substring( 0, trimmed_sequence_length );

       int k = trailingNumbers( pt );

       if ( k == 0 )
          {
          if ( final == FINAL )
             {
             trimmed = false;
             }
          else
             {
             st = s;
             ft = f;
             s  = final.ToString();
             trimmed = true;
             }
          }
      else
         {
         span = k;
         non_number_length = trimmed_sequence_length - span;
         st = pt.Substring( non_number_length );
         ft = pt.Substring( 0, non_number_length );
         trimmed = true;
         }

         return trimmed;
      }// trimmed_sequence

   public Numbered( string a )
       {
       a_length = a.Length;
       span     = trailingNumbers( a );
       non_number_length = a_length - span;
       s = a.Substring( non_number_length );
       f = a.Substring( 0, non_number_length );
       }

   /// <summary>
   /// Same split as the one-argument constructor, plus a fallback number for trimmed_sequence.
   /// </summary>
   public Numbered( string a, int final_1 )
       {
       final     = final_1;
       a_length  = a.Length;
       span      = trailingNumbers( a );
       non_number_length = a_length - span;
       s = a.Substring( non_number_length );
       f = a.Substring( 0, non_number_length );
       }

   public string parameter()
       {
       return trimmed ? ft : f;
       }

   public int number()
       {
       return sequence_to_integer( s );
       }

   /// <summary>
   /// Gives -1 until trimmed_sequence has returned true.
   /// </summary>
   public int subnumber()
       {
       int subnumber = NOT_CONVERTED;

       if ( trimmed )
         {
         subnumber = sequence_to_integer( st );
         }

       return subnumber;
       }
  }// class Numbered


/// <summary>
/// Reads the whole input into memory, drops a set number of bytes before each counted line end, and
/// writes the result through a temporary file that is then copied to the output name.
/// </summary>
class RemoveFromLine
   {
   const int    BLOCK_SIZE  = 1024;
   const int    ERROR_CODE  = 1;
   const int    FULL_LEVEL  = 1;
   const int    LF_SIZE     = 1;
   const long   FILE_ERROR  = -1L;

   const string CRLF           = "\r\n";
   const string EMPTY          = "";
   const string LF             = "\n";
   const string TEMPORARY_BINARY = "binary.tmp";

   /// <summary>
   /// Holds the last unnecessary + 1 bytes read; its front is the byte that may be written next, so
   /// output runs that many bytes behind input.
   /// </summary>
   Queue<byte> ring = new Queue<byte>();

   bool carriageReturn;
   byte[] buffer;
   /// <summary>
   /// Fills an emptied ring to mark slots with no real byte; a real byte 7 in the input is likewise
   /// never written.
   /// </summary>
   byte   BELL  = 7;
   byte[] os;

   int bufferSize;
   int fullLevel;
   int ring_count;
   int size;
   int unnecessary;

   long    file_size;
   string  fileName;

   /// <summary>
   /// Writes a line end into os at index k and returns the index after it; reading picks lfEOL or
   /// crlfEOL once per call.
   /// </summary>
   private delegate int NewLine( int k );

   private int lfEOL( int k )
       {
       os[k++] = 0x0A;
       return k;
       }

   private int crlfEOL( int k )
       {
       os[k++] = 0x0D;
       os[k++] = 0x0A;
       return k;
       }

  /// <summary>
  /// Copies the temporary file to binaryName in 1024-byte blocks, then deletes the temporary file;
  /// an IOException is printed, logged and gives false.
  /// </summary>
  private bool renameBinaryFile( string binaryName )
      {
      bool result = true;

      byte[] buffer = new byte[BLOCK_SIZE];

      // Deleting first matters because OpenWrite does not truncate, so a longer old file would
      // keep its tail.
      if ( File.Exists( binaryName ) )
          {
          File.Delete( binaryName );
          }

      try
         {
         int n;
         Stream source = File.OpenRead( TEMPORARY_BINARY );
         Stream sink   = File.OpenWrite( binaryName );

         while ( true )
                 {
                 n = source.Read( buffer, 0, BLOCK_SIZE);
                 if ( n <= 0 )    break;
                 sink.Write(buffer, 0, n);
                 }

         source.Close();
         sink.Close();

         File.Delete( TEMPORARY_BINARY );
         }

   catch ( IOException error )
       {
       Console.Error.WriteLine( TEMPORARY_BINARY  );
       Error.handler( error.ToString() );
       result = false;
       }

   return result;
   }//  renameBinaryFile

   /// <summary>
   /// After a refill nothing is written until unnecessary real bytes have followed.
   /// </summary>
   void prepareRing()
       {
       ring.Clear();

       for ( int j = 0; j < ring_count; ++j )
               ring.Enqueue( BELL );
       }

   /// <summary>
   /// Returns the input length, or -1 after printing the name and logging the error when the file
   /// cannot be opened.
   /// </summary>
   public long fileSize()
       {
       long file_size = FILE_ERROR;

       try
           {
           FileStream input = new FileStream(fileName, FileMode.Open, FileAccess.Read );

           file_size = input.Length;

           input.Close();
           }
       catch ( IOException error )
           {
           Console.Error.WriteLine( fileName  );
           Error.handler( error.ToString() );
           }

       return file_size;
       }


public RemoveFromLine( string f, int l, int u, Boolean c )
       {
       carriageReturn = c;
       fileName       = f;
       fullLevel      = l;
       unnecessary    = u;
       file_size      = fileSize();

       if ( file_size >= 0 )
          {
          // The whole file is read in one pass. The buffer is sized to the file and cast to int,
          // so the file must fit in an int; the output has room for every LF to become CR LF. If
          // fileSize failed, the buffers stay null.
          bufferSize = (int) file_size;
          buffer = new byte[bufferSize];
          os     = new byte[bufferSize * 2];
          }
       }// RemoveFromLine

   /// <summary>
   /// Each byte pushes the oldest out of the ring, and that front byte is written unless it is
   /// BELL. At the fullLevel-th LF since the last line end the ring is refilled instead, so that LF
   /// and the unnecessary bytes before it are never written and a line end takes their place. Bytes
   /// still in the ring when input ends are not written.
   /// </summary>
   public int reading( string newName )
       {
       bool newline      = false;
       byte current;
       byte front;

       int k             = 0;
       int returnCode    = 0;
       int lineFeeds     = 0;

       NewLine newLine = new NewLine( lfEOL );

       if ( carriageReturn )
          newLine = new NewLine( crlfEOL );

       // One slot more than the count to drop, so the LF itself also fits in the ring.
       ring_count = unnecessary + 1;

       prepareRing();

       // Removed first because OpenWrite does not truncate an existing file.
       if ( File.Exists( TEMPORARY_BINARY ) )
          {
          File.Delete( TEMPORARY_BINARY );
          }

      try
         {
         Stream source = File.OpenRead( fileName );
         Stream sink   = File.OpenWrite( TEMPORARY_BINARY );

         size = source.Read(buffer, 0, bufferSize );

         for ( int i = 0; i < size; ++i )
                 {
                 current = buffer[i];

                 if ( current == 0x0A ) /* LF */
                    {
                    ++ lineFeeds;
                    // lineFeeds counts every LF since the last line end, adjacent or not; earlier
                    // LFs pass through as ordinary bytes unless still in the ring at the line end.
                    if ( lineFeeds >= fullLevel)
                           newline = true;
                    }

                 // With unnecessary 1 and input abc\r\n the ring has two slots; at the LF it holds
                 // \r and \n, both dropped, so abc plus the chosen line end is written.
                 ring.Dequeue();
                 ring.Enqueue( current );

                 if ( newline )
                    {
                    k = newLine( k );
                    prepareRing();
                    lineFeeds = 0;
                    newline   = false;
                    }
                 else
                   {
                   front = ring.Peek();

                   if  ( front != BELL )
                       os[k++] = front;
                   }
                 } // for

              // Only the first k bytes of os hold output.
              sink.Write( os, 0, k);
              sink.Close();
              source.Close();
              // A failed copy is logged and makes the return code an error.
              if ( !renameBinaryFile( newName ) )
                 returnCode = ERROR_CODE;
              }// try
     catch ( IOException error )
       {
       Console.Error.WriteLine( fileName  );
       Error.handler( error.ToString() );
       returnCode = ERROR_CODE;
       }

   return returnCode;
   }// reading

  }// class RemoveFromLine

} // namespace
