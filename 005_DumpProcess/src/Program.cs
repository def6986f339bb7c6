using CommandLine;
using SDK.Shared.MiniDump;
using System;
using System.IO;

namespace DumpProcess
{
    public class Options
    {
        /// <summary>
        /// The parser builds this type itself through this public constructor; callers obtain
        /// instances through Parse.
        /// </summary>
        public Options()
        { }

        [Option("pid", Required = true, HelpText = "Process ID for the application to create the minidump for")]
        public Int32 ProcessId { 
            get;
            set;
        }

        [Option("output", Required = true, HelpText = "Location where the mini dump file should be saved to")]
        public String Output { 
            get;
            set;
        }

        public static Options Parse(String[] args)
        {
            return Parser.Default.ParseArguments<Options>(args).MapResult(
                    opts => opts,
                    _ => throw new InvalidOperationException("Could not parse command line arguments"));
        }
    }

    public static class Program
    {
        public static Int32 Main(String[] args)
        {
            try
            {
                // Parse throws on missing or malformed --pid or --output, so bad arguments land in
                // the catch below and return 1.
                Options options = Options.Parse(args);

                // FileMode.Create truncates an existing file at the output path, and a failed dump
                // can leave a partial file behind.
                using (FileStream file = new FileStream(options.Output, FileMode.Create, FileAccess.ReadWrite, FileShare.Write))
                {
                    MiniDumpManager.Write(file.SafeFileHandle, MiniDumpManager.Option.WithHandleData | MiniDumpManager.Option.ScanMemory | MiniDumpManager.Option.WithProcessThreadData | MiniDumpManager.Option.WithThreadInfo, MiniDumpManager.ExceptionInfo.ClientPointers, options.ProcessId);
                }
                return 0;
            }
            catch
            {
                // Every exception, from parsing, opening the file or writing the dump, ends here
                // with one message and exit code 1.
                Console.WriteLine("Failed to create mini dump");
                return 1;
            }
        }
    }
}
