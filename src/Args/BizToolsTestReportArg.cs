using System;
using Sunny.MailSender.MailProcessors;

namespace Sunny.MailSender.Args
{
    /// <summary>
    /// argument group for bizops nightly report
    /// </summary>
    public class BizToolsTestReportArg : BaseArg
    {


        /// <summary>
        /// Specifies the result folder
        /// </summary>
        [Required]
        [Command("-ResultFolder")]
        public string ResultFolder { get; set; }


        /// <summary>
        /// Specifies the BizOpes Tools box
        /// </summary>
        [Required]
        [Command("-BizOpsTools1Box")]
        public string BizOpsTools1BOX { get; set; }


        /// <summary>
        /// Specifies the test bvt lib
        /// </summary>
        [Command("-t")]
        public string TestFeature { get; set; }


        /// <summary>
        /// is daily running
        /// </summary>
        [Command("-IsDailyRun")]
        public string IsDailyRun { get; set; }


        /// <summary>
        /// Specifies the test version
        /// </summary>
        [Command("-v")]
        public string Version { get; set; }

        /// <summary>
        /// Builds the report and overwrites MailBody and MailSubject. If the folder or its result
        /// files are missing, or the case total is 0, both are left unchanged.
        /// </summary>
        public override void PrepareMailBody()
        {
            BizToolsTestReportProcessor.Process(this);
        }
    }
}
