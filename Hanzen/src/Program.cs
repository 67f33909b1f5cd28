/*
 * Runs one conversion from the command line. With no arguments it converts standard input through
 * Standard_input; otherwise HankakuZenkaku converts an input file to an output file, and the
 * process exits with the returned code.
 */
using System;

namespace Hanzen {
    class Program {
    static void Main(string[] args) {
        // Makes the code-page encodings available to the process.
        System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
        bool  first_time   = true;
        bool  whichTable   = false;
        Guide guide        = new Guide();
        int   code         = 0;
        string inputFile   = "sortkCxx.txt";
        string outputFile  = "Hanzen.txt";
        if(0 == args.Length) {
            Standard_input   standard_input =
                 new Standard_input();
            code = 
                standard_input.standard_input_output(whichTable);
            Environment.Exit(code);
        }
        // Options may appear anywhere. The first other argument is the input and each later one
        // replaces the output, so "Hanzen a.txt -w b.txt" reads a.txt, writes b.txt and reports
        // the table file.
        foreach(string s in args) {
            switch(s) {
                case "-w":
                    whichTable = true;
                    continue;
                case "-VC":
                    code = guide.versionGuide(1.02, true);
                    Environment.Exit(code);
                    break;
                case "-V":
                    code = guide.versionGuide(1.02, false); 
                    Environment.Exit(code);
                    continue;
                default:
                    break;
           }
           if(first_time) {
               inputFile = s;
               first_time = false;
           } else {
               outputFile = s;
           }
           continue;
        }
        HankakuZenkaku     hankakuZenkaku =     
            new HankakuZenkaku(inputFile);
        code = hankakuZenkaku.reading(outputFile, whichTable);
        Environment.Exit(code);
    }
  }
}
