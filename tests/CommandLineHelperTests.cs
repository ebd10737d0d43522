/*
 * Checks how CommandLineHelper.ParseArgs turns a dictionary of lowercased switches and their
 * values into an argument object, with the object's type picked by -type. One test shows that
 * types 2 and 3 give different argument classes and that switches match whatever their case; the
 * other shows that a missing required switch raises an Exception naming that switch.
 */
using System;
using System.Collections.Generic;
using Sunny.MailSender.Args;
using Xunit;

namespace Sunny.MailSender.Tests
{
    /// <summary>
    /// The parsing rules that the mail jobs rest on.
    /// </summary>
    public class CommandLineHelperTests
    {
        [Fact]
        public void TypePicksTheArgumentSetAndSwitchesMatchWhateverTheirCase()
        {
            // Program lowercases what the user types; the Command names are mixed case.
            var report = CommandLineHelper.ParseArgs(new Dictionary<string, string>
            {
                { "-type", "2" }, { "-from", "a@example.com" }, { "-to", "b@example.com" },
                { "-resultfolder", "results" }, { "-bizopstools1box", "box7" }, { "-isdailyrun", "true" }
            });
            // Assert.IsType also returns the value already cast, so the report-only properties can
            // be read straight after it.
            var reportArg = Assert.IsType<BizToolsTestReportArg>(report);
            Assert.Equal("results", reportArg.ResultFolder);
            Assert.Equal("box7", reportArg.BizOpsTools1BOX);
            Assert.Equal("true", reportArg.IsDailyRun);

            // Type 3 needs only -from and -to; none of the report switches above are required for
            // it.
            var plain = CommandLineHelper.ParseArgs(new Dictionary<string, string> { { "-type", "3" }, { "-from", "a@example.com" }, { "-to", "b@example.com" } });
            Assert.IsType<NormArg>(plain);
            Assert.Equal("b@example.com", plain.MailTo);
        }

        [Fact]
        public void MissingRequiredSwitchThrowsNamingIt()
        {
            // Assert.Throws<Exception> passes only for exactly Exception, not a subclass, and the
            // message below is compared character for character.
            var ex = Assert.Throws<Exception>(() => CommandLineHelper.ParseArgs(new Dictionary<string, string> { { "-type", "2" }, { "-from", "a@example.com" }, { "-to", "b@example.com" }, { "-resultfolder", "results" } }));
            Assert.Equal("Parse command failed since '-bizopstools1box' is requied", ex.Message);
        }
    }
}
