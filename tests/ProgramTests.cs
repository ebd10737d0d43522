/*
 * Drives Program.Main end to end with real argument arrays and checks both the console output and
 * the mail file found in the outbox folder under the base directory. Run captures what is printed;
 * Send first empties the outbox, so DeliveredMail can read the one file that this run produced.
 * Send must therefore come before DeliveredMail in each test. The cases cover help and usage text,
 * plain mail with and without a body or a recipient, and report mail built from a result folder of
 * XML files and a timing log.
 */
using System;
using System.IO;
using Xunit;

namespace Sunny.MailSender.Tests
{
    /// <summary>
    /// The jobs, started through Program.Main. They capture Console, so they stay in this one class
    /// and run one at a time. The mail tests need stubs/ on PATH, as the README's test command has it.
    /// </summary>
    public class ProgramTests
    {
        /// <summary>
        /// Only Send clears this folder, so a test that reads it must have gone through Send.
        /// </summary>
        private static readonly string Outbox = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "outbox");

        private static string Run(params string[] args)
        {
            TextWriter original = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                Program.Main(args);
            }
            finally
            {
                // Restoring in finally puts Console back even when Main throws, so later tests
                // don't print into this test's writer.
                Console.SetOut(original);
            }
            return output.ToString();
        }

        /// <summary>
        /// Runs the program with an empty outbox and returns what it printed.
        /// </summary>
        private static string Send(params string[] args)
        {
            // A file left by an earlier test would otherwise make Assert.Single in DeliveredMail
            // fail, and the no-recipient test relies on the folder being gone.
            if (Directory.Exists(Outbox)) Directory.Delete(Outbox, true);
            return Run(args);
        }

        private static string DeliveredMail()
        {
            // Fails the test if the run left no file or more than one.
            return File.ReadAllText(Assert.Single(Directory.GetFiles(Outbox)));
        }

        [Fact]
        public void HelpPrintsTheSampleLine()
        {
            Assert.StartsWith("Sample: BizOpsToolsTestSendEmail.exe -V version", Run("-h"));
        }

        [Theory]
        [InlineData("[-type] is necessary", new[] { "-from", "a@example.com", "-to", "b@example.com" })]
        [InlineData("Input parameter should be in pair.(4)", new[] { "-type", "1", "from", "a@example.com" })]
        public void UsagePrintsTheErrorThenSampleText(string error, string[] args)
        {
            // Sample.txt is read from the base directory, so it must sit next to the test
            // binaries; the expected output is the error line, then the file's text, each followed
            // by a newline.
            string sample = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Sample.txt"));
            Assert.Equal(error + Environment.NewLine + sample + Environment.NewLine, Run(args));
        }

        [Fact]
        public void PlainMailIsDeliveredAsGiven()
        {
            string output = Send("-type", "1", "-from", "ops@example.com", "-to", "dev1@example.com; dev2@example.com", "-cc", "lead@example.com", "-subject", "Nightly build is green", "-body", "<h1>All good</h1>");

            // The console line repeats -to as typed, while the To header below has the space after
            // the semicolon removed.
            Assert.Contains("Email 'Nightly build is green' send to dev1@example.com; dev2@example.com successfully.", output);
            Assert.False(File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "mailbody.html")));
            // Headers are joined by \n, and the body follows a blank line.
            Assert.Equal("From: ops@example.com\nTo: dev1@example.com;dev2@example.com\nCc: lead@example.com\nSubject: Nightly build is green\nContent-Type: text/html\n\n<h1>All good</h1>", DeliveredMail());
        }

        [Fact]
        public void PlainMailWithoutBodyIsSentEmpty()
        {
            Assert.Contains("Email 'Hi' send to b@example.com successfully.", Send("-type", "1", "-from", "a@example.com", "-to", "b@example.com", "-subject", "Hi"));
            // With no -body, the mail ends right after the blank line under the headers.
            Assert.EndsWith("Subject: Hi\nContent-Type: text/html\n\n", DeliveredMail());
        }

        [Fact]
        public void PlainMailWithNoRecipientRetriesThenFails()
        {
            string output = Send("-type", "1", "-from", "ops@example.com", "-to", "", "-subject", "Hi", "-body", "Hello");

            Assert.Contains("Retry 5 times" + Environment.NewLine + "Mail failure!", output);
            // The outbox was deleted by Send, so its absence shows no mail file was written after
            // the failed retries.
            Assert.False(Directory.Exists(Outbox));
        }

        [Fact]
        public void ReportMailCarriesSummaryFailuresAndExecutionTimes()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // Billing has 18 passes, 2 fails and two failing cases owned by alice and bob; Orders
            // has 25 passes and 0 fails.
            File.WriteAllText(Path.Combine(folder, "Rerun_Billing_Core_1.xml"),
                "<TestcaseCollection><Configuration DLL=\"Billing.Core.Tests.dll\"/><FeatureInfo><Feature pass=\"18\" fail=\"2\">Invoices</Feature></FeatureInfo><Testcases>"
                + "<Testcase><CaseDesc>Billing.InvoiceTests.Totals</CaseDesc><TestOwner>alice</TestOwner><Error>expected 3 got 4</Error></Testcase>"
                + "<Testcase><CaseDesc>Billing.InvoiceTests.Rounding</CaseDesc><TestOwner>bob</TestOwner><Error>timeout</Error></Testcase></Testcases></TestcaseCollection>");
            File.WriteAllText(Path.Combine(folder, "Rerun_Orders_Api_1.xml"),
                "<TestcaseCollection><Configuration DLL=\"Orders.Api.Tests.dll\"/><FeatureInfo><Feature pass=\"25\" fail=\"0\">Orders bvt</Feature></FeatureInfo><Testcases/></TestcaseCollection>");
            // Totals also failed in the rerun file, while Taxes never appears there.
            File.WriteAllText(Path.Combine(folder, "TestCaseExecutionTime_Billing_Core_1.xml"),
                "<TestcaseCollection><Configuration DLL=\"Billing.Core.Tests.dll\" Machine=\"buildbox3\" Time=\"12/12/2026\"/><Testcases>"
                + "<Testcase><CaseDesc>Billing.InvoiceTests.Totals</CaseDesc><Seconds>12.5</Seconds></Testcase>"
                + "<Testcase><CaseDesc>Billing.InvoiceTests.Taxes</CaseDesc><Seconds>2.0</Seconds></Testcase></Testcases></TestcaseCollection>");
            // 9:00:00 PM to 10:37:45 PM is 97 minutes 45 seconds, and the report is expected to
            // say 97 minutes.
            File.WriteAllText(Path.Combine(folder, "timing.log"), "Execution started: 1/5/2026 9:00:00 PM\nExecution finished: 1/5/2026 10:37:45 PM\n");
            try
            {
                string output = Send("-type", "2", "-from", "ops@example.com", "-to", "qa@example.com", "-v", "5.2", "-t", "Nightly", "-IsDailyRun", "true", "-BizOpsTools1Box", "bizbox07", "-ResultFolder", folder);

                Assert.Contains("Email 'BizOpsTools Test Report 5.2 Nightly - 95.56 % (43/2)' send to qa@example.com;alice@mail.example;bob@mail.example successfully.", output);
                string mail = DeliveredMail();
                Assert.Contains("<td>BizOpsTools1 box</td><td>bizbox07</td>", mail);
                // Billing's total is 18 + 2 = 20, and 18 / 20 gives 90.00 %.
                Assert.Contains("<td>Billing.Core.Tests.dll</td><td>20</td><td>18</td><td>2</td><td>90.00 %</td>", mail);
                Assert.Contains("<td>Orders.Api.Tests.dll</td><td>Orders bvt</td><td>25</td><td>0</td>", mail);
                Assert.Contains("<td>expected 3 got 4</td>", mail);
                Assert.Contains("Total time: 97 minutes", mail);
                // Case names are expected without their namespace prefix, and Totals is marked
                // Failed because it is among the failures.
                Assert.Contains("<td>Totals</td><td>12.5</td><td>Failed</td>", mail);
                Assert.Contains("<td>Taxes</td><td>2.0</td><td>Passed</td>", mail);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ReportMailWithoutResultFolderSendsSubjectAndBodyAsGiven()
        {
            // The GUID path is never created, so the result folder is missing.
            string output = Send("-type", "2", "-from", "ops@example.com", "-to", "qa@example.com", "-subject", "No report", "-body", "<p>nothing ran</p>", "-BizOpsTools1Box", "bizbox07", "-ResultFolder", Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")));

            Assert.StartsWith("Result folder does not exist.", output);
            // The mail is still sent, using the -subject and -body given instead of a report.
            Assert.EndsWith("Subject: No report\nContent-Type: text/html\n\n<p>nothing ran</p>", DeliveredMail());
        }
    }
}
