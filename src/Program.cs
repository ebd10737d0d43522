/*
 * Entry point. It reads the command line as flag/value pairs into a dictionary keyed by lowercased
 * flag, and it requires -type. It then lets CommandLineHelper build the matching argument object.
 * The subject hook, then the body hook, then the send run in that order, since the send uses the
 * fields the hooks fill. A single "-h" or any argument containing "?" prints a one-line sample
 * instead.
 */
using System;
using System.Collections.Generic;
using System.Security.AccessControl;
using System.IO;
using Sunny.MailSender.Args;
using System.Linq;

namespace Sunny.MailSender
{
    /// <summary>
    /// Defines the Program class.
    /// </summary>
    internal class Program
    {
        public static void Main(string[] args)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();

            if (args.Length == 1 
                && (args[0].ToUpper() == "-H" || args[0].Contains("?"))) 
            {
                Console.WriteLine("Sample: BizOpsToolsTestSendEmail.exe -V version -FROM email -TO email -CC email -RESULTFOLDER TestResultFolder -BizOpsTools1BOX BizOpsTools1BOXIP");
                return;
            }

            // An odd count throws before any parsing, e.g. "-to" given without its value.
            if (args.Length % 2 != 0) throw new ArgumentException("Input parameter should be pair.");
          
            for (int argsIndex = 0; argsIndex < args.Length; argsIndex += 2)
            {
                // Flags must start with "-". The first value in a flag position prints usage and
                // stops, without throwing.
                if (args[argsIndex].StartsWith("-"))
                {
                    // Keys are lowercased, so "-TO" and "-to" are the same key. Giving one twice
                    // makes Dictionary.Add throw ArgumentException.
                    parameters.Add(args[argsIndex].ToLowerInvariant(), args[argsIndex + 1]);
                }
                else
                {
                    OutputParameterUsage(string.Format("Input parameter should be in pair.({0})", args.Length));
                    return;
                }
            }

            // Only "-type" passes this check. "-operationtype" alone is rejected here even though
            // ParseArgs would accept it.
            if (!parameters.ContainsKey("-type"))
            {
                OutputParameterUsage("[-type] is necessary");
                return;
            }

            var mailArg = CommandLineHelper.ParseArgs(parameters);
            mailArg.PrepareMailSubject();
            mailArg.PrepareMailBody();
            CommandLineHelper.SendMail(mailArg);
        }

        /// <summary>
        /// Output parameter Sample 
        /// </summary>
        /// <param name="errorMessage">The error Message.</param>
        private static void OutputParameterUsage(string errorMessage)
        {
            Console.WriteLine(errorMessage);
            string filePath = Const.CommandSampleFile;
            // Reads Sample.txt next to the executable. File.ReadAllText throws if that file is
            // absent.
            string confContent = File.ReadAllText(filePath);
            Console.WriteLine(confContent);
        }
    }
}
