/*
 * Sends a mail by writing the body to mailbody.html in the application base directory and running
 * smartmail.exe with SMTP arguments that name that file. A nonzero exit code is retried up to five
 * more times. The body file is then deleted, and true is returned only when the last exit code is
 * 0. An IOException is printed and yields false. Other exceptions propagate to the caller.
 */
using System;
using System.Linq;
using System.Diagnostics;
using System.IO;

namespace Sunny.MailSender
{
    public class SendMail
    {
        /// <summary>
        /// Mail Send through smartmail.exe
        /// </summary>
        /// <param name="mailFrom">Mail ID of sender</param>
        /// <param name="mailTo">Mail ID of recipient</param>
        /// <param name="mailCC">CC Mail ID</param>
        /// <param name="mailSubject">Mail Subject</param>
        /// <param name="mailBody">Mail Body</param>
        public static bool MailSend(string mailFrom, string mailTo, string mailCC, string mailSubject, string mailBody)
        {
            try
            {
                // get sendmail shell and mail body
                string path = AppDomain.CurrentDomain.BaseDirectory + "mailbody.html";
                using (StreamWriter mailbodyfile = new StreamWriter(path))
                {
                    mailbodyfile.Write(mailBody);
                }
                string exeFileName = "smartmail.exe";
                // The subject is quoted and keeps its spaces. Recipients and sender have quotes
                // and all whitespace removed, e.g. "a@x; b@y" becomes "a@x;b@y". A null CC is
                // concatenated as empty, leaving "CC:" with no value.
                string argString = "protocol:SMTP auth:sspi verbose:full SERVER:smtphost.example SUBJECT:\"" + CleanArgument(mailSubject, true) + "\" BODY:\"" + path + "\" TO:" + CleanArgument(mailTo, false) + " FROM:" + CleanArgument(mailFrom, false) + " CC:" + CleanArgument(mailCC, false) + " content-type:text/html";
                Process process = new Process();
                process.StartInfo = new ProcessStartInfo();
                process.StartInfo.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
                process.StartInfo.FileName = exeFileName;
                process.StartInfo.Arguments = argString;

                //Start send mail process
                process.Start();
                // Blocks until the tool exits, with no timeout.
                process.WaitForExit();
                Console.WriteLine("Sending email: " + exeFileName + " " + argString);
                Console.WriteLine("Exit code:" + process.ExitCode);
                // check exit code
                for (int count = 0; count < 5; count++)
                {
                    if (process.ExitCode == 0)
                    {
                        break;
                    }
                    Console.WriteLine("Retry " + (count + 1) + " times");
                    process.Start();
                    process.WaitForExit();
                }

                // The body file is removed after the last attempt, whether or not the send
                // succeeded.
                File.Delete(path);
                if (process.ExitCode == 0)
                    return true;
                else
                    return false;
            }
            catch (IOException ex)
            {
                Console.WriteLine(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Keeps a value from breaking out of its place in the mail tool's argument list
        /// </summary>
        private static string CleanArgument(string value, bool allowSpaces)
        {
            // Null or empty values are returned unchanged. Otherwise double quotes are stripped,
            // e.g. He said "hi" becomes He said hi. When spaces are not allowed, every whitespace
            // character is stripped too.
            if (string.IsNullOrEmpty(value)) return value;
            string cleaned = value.Replace("\"", string.Empty);
            return allowSpaces ? cleaned : string.Concat(cleaned.Where(c => !char.IsWhiteSpace(c)));
        }
    }
}
