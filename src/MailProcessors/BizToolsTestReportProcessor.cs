/*
 * Builds an HTML test-report mail from the result files in a folder. Each Rerun_*.xml file is
 * summed for pass and fail counts and is transformed by dailytest.xslt when it has failures. Its
 * BVT features and a per-file totals line go into an in-memory summary document. If any cases were
 * counted, the summary is rendered at the top of the body, and an execution-time table built from
 * TestCaseExecutionTime_*.xml and timing.log is appended. The subject, body and extra recipients
 * are then written back onto the argument object. A missing folder, no Rerun files, or zero
 * counted cases leave subject and body as parsed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Xml;
using System.IO;
using System.Linq;
using Sunny.MailSender.Args;
using System.Xml.XPath;
using System.Xml.Xsl;

namespace Sunny.MailSender.MailProcessors
{
    /// <summary>
    /// Process "Bizops Tools Nightly Report"
    /// </summary>
    public class BizToolsTestReportProcessor
    {
        public static void Process(BizToolsTestReportArg arg)
        {
            //Create a XmlDocument to save all summary.xml
            XmlDocument xd = new XmlDocument();
            // The three empty sections must exist, because addGeneralElement, addTotalElement and
            // the BVT import append under these exact paths with SelectSingleNode.
            xd.LoadXml("<summary><general></general><total></total><bvt></bvt></summary>");


            //The default mail subject
            string subject = "BizOpsTools Test Report";
            string bTestResult = string.Empty;

            //Input validation
            if (string.IsNullOrEmpty(arg.MailFrom) || string.IsNullOrEmpty(arg.ResultFolder) || string.IsNullOrEmpty(arg.MailTo))
            {
                throw new ArgumentException("-FROM, -TO, -arg.ResultFolder are requied input parameters.");
            }


            //Defined variables to contain the summary
            StringBuilder mailContent = new StringBuilder();
            // These are doubles because XPath sum() returns double. They are cast to uint only
            // when written out.
            double totalPass = 0;
            double totalFail = 0;
            double totalCases = 0;
            // Distinct owner aliases, filled only for daily runs and later appended to MailTo.
            List<string> owners = new List<string>();
            // Returns before any mail fields are set, so MailBody and MailSubject keep whatever
            // the command line gave.
            if (!Directory.Exists(arg.ResultFolder))
            {
                Console.WriteLine("Result folder does not exist.");
                return;
            }

            //Get result xml
            string[] xmlFiles = Directory.GetFiles(arg.ResultFolder, "Rerun_*.xml");

            // Collected here but read only when at least one case was counted.
            string[] executionTimeXmlFiles = Directory.GetFiles(arg.ResultFolder, "TestCaseExecutionTime_*.xml");
            if (xmlFiles.Length == 0)
            {
                Console.WriteLine("No Result XML Found in " + arg.ResultFolder);
                return;
            }

            //Parse each result XML file, get the results from each tests, generate one table for each feature.
            foreach (string xmlFile in xmlFiles)
            {
                Console.WriteLine("Parsing XML File:" + xmlFile);
                //Generate the report HTML                
                StringWriter sw = new StringWriter(CultureInfo.InvariantCulture);
                // The stylesheet is loaded from the embedded resources again for every Rerun file.
                XslCompiledTransform transform = ResourceHelper.LoadResourceXslt("dailytest.xslt");
                XmlDocument doc = new XmlDocument();
                // With a null resolver, external references in the result file are not fetched
                // while loading.
                doc.XmlResolver = null;
                doc.Load(xmlFile);
                XPathNavigator nav = doc.CreateNavigator();
                // A file with no Feature attributes sums to 0, which makes total 0 and the
                // per-file rate 0.
                double pass = (double)nav.Evaluate("sum(//Feature/@pass)");
                double fail = (double)nav.Evaluate("sum(//Feature/@fail)");
                // Per-file case count, e.g. pass 8 and fail 2 give 10.
                double total = pass + fail;

                //Write report, and calculate total pass/fail
                totalPass += pass;
                totalFail += fail;
                // Only files with at least one failure add a detailed table. sw is new for each
                // file, so its text holds just this file's output.
                if (fail > 0)
                {
                    XmlTextWriter writer = new XmlTextWriter(sw);
                    writer.Formatting = Formatting.Indented;
                    transform.Transform(xmlFile, writer);
                    mailContent.Append(sw.ToString());

                    // Get each owner to send mail
                    if (!string.IsNullOrEmpty(arg.IsDailyRun) && arg.IsDailyRun.Equals(bool.TrueString,StringComparison.OrdinalIgnoreCase))
                    {
                        var testCaseOwners = doc.SelectNodes("//Testcase/TestOwner");
                        foreach (XmlNode xn in testCaseOwners)
                        {
                            if (!owners.Contains(xn.InnerText)) owners.Add(xn.InnerText);
                        }
                    }
                }

                // Populate the summary.xml
                XPathNodeIterator iterator = nav.Select("//Configuration/@DLL");
                // The DLL name is taken from the first Configuration element's DLL attribute. It
                // labels both the BVT rows and the totals line.
                iterator.MoveNext();
                string dll = iterator.Current.Value;
                iterator = nav.Select("//FeatureInfo/Feature");
                while (iterator.MoveNext())
                {
                    // The feature element's string value is its concatenated text, compared in
                    // upper case, so "bvt" or "Bvt" also matches.
                    if (iterator.Current.Value.ToUpperInvariant().Contains("BVT"))
                    {
                        // The cast to IHasXmlNode works because the navigator was created from an
                        // XmlDocument. ImportNode then deep-copies the node into the summary
                        // document so it can be appended there.
                        XmlNode nodeToImport = ((IHasXmlNode)iterator.Current).GetNode();
                        XmlNode nodeToAppend = xd.ImportNode(nodeToImport, true);
                        XmlAttribute attribute = xd.CreateAttribute("dll", "");
                        attribute.Value = dll;
                        nodeToAppend.Attributes.Append(attribute);
                        xd.SelectSingleNode("/summary/bvt").AppendChild(nodeToAppend);
                    }
                }
                // The counts are truncated to uint, and the rate uses "P" in the invariant
                // culture. For example, pass 8 and fail 2 give total "10", pass "8", fail "2" and
                // status "80.00 %". A file with total 0 gets rate 0.
                addTotalElement(xd, dll, ((uint)total).ToString(CultureInfo.InvariantCulture), ((uint)pass).ToString(CultureInfo.InvariantCulture), ((uint)fail).ToString(CultureInfo.InvariantCulture), (total > 0 ? pass / total : 0).ToString("P", CultureInfo.InvariantCulture));
            }

            // Generate overall report result(status)
            totalCases = totalPass + totalFail;
            if (totalCases == totalPass)
            {
                bTestResult = "Pass";
            }
            else
            {
                bTestResult = "Fail";
            }
            // Stays "0%" only on the zero-case path, where it is never used.
            string status = "0%";
            // With no counted cases nothing below runs, so no summary, subject or body is
            // produced.
            if (totalCases == 0)
            {
                Console.WriteLine("total case count is 0");
            }
            else
            {
                // Build subject for the report
                status = (totalPass / totalCases).ToString("P", CultureInfo.InvariantCulture);
                if (!string.IsNullOrEmpty(arg.Version)) subject += " " + arg.Version;
                if (!string.IsNullOrEmpty(arg.TestFeature)) subject = subject + " " + arg.TestFeature;
                subject = subject + " - " + status;
                subject += string.Format(" ({0}/{1})", totalPass, totalFail);


                // Add all failures into mail content
                addGeneralElement(xd, "mailSubject", subject);
                addGeneralElement(xd, "bizopstools1box", arg.BizOpsTools1BOX);
                addGeneralElement(xd, "testresultlink", arg.ResultFolder);
                addGeneralElement(xd, "pass", ((uint)totalPass).ToString(CultureInfo.InvariantCulture));
                addGeneralElement(xd, "total", ((uint)totalCases).ToString(CultureInfo.InvariantCulture));
                addGeneralElement(xd, "status", status);
                XslCompiledTransform transform = ResourceHelper.LoadResourceXslt("summary.xslt");
                StringWriter summaryWriter = new StringWriter(CultureInfo.InvariantCulture);
                XmlTextWriter summaryXmlWriter = new XmlTextWriter(summaryWriter);
                transform.Transform(xd, null, summaryXmlWriter);
                // Inserted at position 0 so the summary appears above the per-file failure tables
                // appended earlier.
                mailContent.Insert(0, summaryWriter.ToString());


                //Create Report from Execution time xml
                //Create Document to collect all the exe info
                XmlDocument executionTimeDoc = new XmlDocument();
                // Skeleton for the execution-time table. Machine and Time start empty and are
                // filled from the files below. TotalTimeInMinute is filled only if timing.log
                // exists.
                executionTimeDoc.LoadXml("<TestcaseCollection><Testcases></Testcases><Configuration DLL=\"Execution Time Of Test Case\" Machine=\"\" Time=\"\" TotalTimeInMinute=\"\"/></TestcaseCollection>");
                double totalTimeInMinute = 0;
                foreach (string executionTimeXmlFile in executionTimeXmlFiles)
                {
                    Console.WriteLine("Parsing XML File:" + executionTimeXmlFile);

                    XmlDocument currentExeTimeTestcase = new XmlDocument();
                    currentExeTimeTestcase.XmlResolver = null;
                    currentExeTimeTestcase.Load(executionTimeXmlFile);

                    List<string> caseList = new List<string>();

                    // Add result into former "Rerun" xml to establish the "Status" where
                    // handle the data
                    FileInfo fileInfo = new FileInfo(executionTimeXmlFile);
                    // The feature key is the second and third underscore parts of the file name.
                    // For example, "TestCaseExecutionTime_Foo_Bar.xml" gives "Foo_Bar.xml" and
                    // "TestCaseExecutionTime_Foo_Bar_1.xml" gives "Foo_Bar". The first Rerun path
                    // containing that key is used.
                    string name = fileInfo.Name;
                    string[] words = name.Split('_');
                    // Names with fewer than three parts, or with no matching Rerun file, leave
                    // caseList empty, so every case in this file is marked Passed.
                    if (words.Length > 2)
                    {
                        string currentFeature = words[1] + "_" + words[2];
                        string currentRerunXml = new List<string>(xmlFiles).Find(f => f.Contains(currentFeature));
                        if (!string.IsNullOrEmpty(currentRerunXml))
                        {
                            XmlDocument currentRerunDoc = new XmlDocument();
                            currentRerunDoc.XmlResolver = null;
                            currentRerunDoc.Load(currentRerunXml);
                            XmlNodeList testcaseNodeList = currentRerunDoc.SelectNodes("/TestcaseCollection/Testcases/Testcase");
                            for (int i = 0; i < testcaseNodeList.Count; i++)
                            {
                                // Every CaseDesc listed in the matched Rerun file counts as Failed
                                // when statuses are assigned below.
                                caseList.Add(testcaseNodeList.Item(i).SelectSingleNode("CaseDesc").InnerText);
                            }
                        }
                    }

                    //handle the CaseDesc, extract the last node
                    XmlNodeList currentExeTimeTestcaseList = currentExeTimeTestcase.SelectNodes("/TestcaseCollection/Testcases/Testcase");

                    for (int i = 0; i < currentExeTimeTestcaseList.Count; i++)
                    {

                        string currentCaseDesc = currentExeTimeTestcaseList.Item(i).SelectSingleNode("CaseDesc").InnerText;
                        // Only the text after the last dot is kept, e.g. "Ns.Class.Method" becomes
                        // "Method". Split always returns at least one element, so the fallback
                        // branch is not taken.
                        List<string> names = new List<string>(currentCaseDesc.Split('.'));
                        string truncatedCaseDesc = names.Count > 0 ? names[names.Count - 1] : currentCaseDesc;
                        //replace
                        currentExeTimeTestcaseList.Item(i).SelectSingleNode("CaseDesc").InnerText = truncatedCaseDesc;

                        //Add "Status"
                        XmlElement xmlElement = currentExeTimeTestcase.CreateElement("FinalStatus");
                        // Matching uses the full CaseDesc from before truncation, by substring, so
                        // a short Rerun name can mark several cases as Failed. An empty one marks none.
                        xmlElement.InnerText = caseList.Exists(c => c.Length > 0 && currentCaseDesc.Contains(c)) ? "Failed" : "Passed";
                        // FinalStatus is added to the source node first, so the OuterXml copied
                        // next carries it.
                        currentExeTimeTestcaseList.Item(i).AppendChild(xmlElement);
                        //Append all "Testcase" tag into the exd
                        string caseXml = currentExeTimeTestcaseList.Item(i).OuterXml;
                        // Cases are concatenated into the combined list in file order and then
                        // case order. Assigning InnerXml reparses the whole accumulated fragment
                        // each time.
                        executionTimeDoc.SelectSingleNode("/TestcaseCollection/Testcases").InnerXml = executionTimeDoc.SelectSingleNode("/TestcaseCollection/Testcases").InnerXml + caseXml;
                    }
                    // Machine and Time come from the first execution-time file that has a
                    // non-empty value. Later files do not overwrite them.
                    if (string.IsNullOrEmpty(executionTimeDoc.SelectSingleNode("/TestcaseCollection/Configuration/@Machine").Value))
                    {
                        executionTimeDoc.SelectSingleNode("/TestcaseCollection/Configuration/@Machine").Value = currentExeTimeTestcase.SelectSingleNode("/TestcaseCollection/Configuration/@Machine").Value;
                    }

                    if (string.IsNullOrEmpty(executionTimeDoc.SelectSingleNode("/TestcaseCollection/Configuration/@Time").Value))
                    {
                        executionTimeDoc.SelectSingleNode("/TestcaseCollection/Configuration/@Time").Value = currentExeTimeTestcase.SelectSingleNode("/TestcaseCollection/Configuration/@Time").Value;
                    }


                }

                //handle the Time...
                //currentServerTime
                string timingLogName = "timing.log";
                string startFlag = "Execution started:";
                string finishFlag = "Execution finished:";
                string timingLogPath = System.IO.Path.Combine(arg.ResultFolder, timingLogName);
                // Without timing.log, TotalTimeInMinute stays an empty string.
                if (File.Exists(timingLogPath))
                {
                    //read the timing file   
                    List<string> lines = new List<string>(File.ReadAllLines(timingLogPath));
                    // Only the first line starting with each marker is used. The rest of the line
                    // is parsed with DateTime.Parse under the current culture.
                    string startLine = lines.Find(t => t.StartsWith(startFlag));
                    string finishedLine = lines.Find(t => t.StartsWith(finishFlag));
                    //compare the two time

                    DateTime startTime = string.IsNullOrEmpty(startLine) ? DateTime.MaxValue : DateTime.Parse(startLine.Substring(startFlag.Length));
                    // A missing marker line gives DateTime.MaxValue. If both lines are missing,
                    // the span is 0 minutes.
                    DateTime endTime = string.IsNullOrEmpty(finishedLine) ? DateTime.MaxValue : DateTime.Parse(finishedLine.Substring(finishFlag.Length));

                    totalTimeInMinute = endTime.Subtract(startTime).TotalMinutes;
                    Console.WriteLine("StartTime:{0}; FinishedTime:{1}; TotalTimeInMinutes:{2}", startTime, endTime, totalTimeInMinute);

                    // The cast drops the fraction, e.g. 95.7 minutes is written as "95".
                    executionTimeDoc.SelectSingleNode("/TestcaseCollection/Configuration/@TotalTimeInMinute").Value = ((UInt64)totalTimeInMinute).ToString();

                }
                XslCompiledTransform executionTimeTransform = ResourceHelper.LoadResourceXslt("executiontime.xslt");
                StringWriter executionTimeWriter = new StringWriter(CultureInfo.InvariantCulture);
                XmlTextWriter executionTimeXmlWriter = new XmlTextWriter(executionTimeWriter);
                executionTimeTransform.Transform(executionTimeDoc, null, executionTimeXmlWriter);
                // The execution-time table goes last in the body, after the summary and the
                // failure tables.
                mailContent.Append(executionTimeWriter.ToString());

                owners.ForEach(owner => arg.MailTo = arg.MailTo + ";" + owner + "@mail.example");
                arg.MailBody = mailContent.ToString();
                arg.MailSubject = subject;
            }
        }

        /// <summary>
        /// Add a element to /summary/general node
        /// </summary>
        private static void addGeneralElement(XmlDocument xmlDoc, string name, string value)
        {
            // InnerText escapes the value, so characters such as "<" in a subject are stored as
            // text.
            XmlElement xmlElement = xmlDoc.CreateElement(name);
            xmlElement.InnerText = value;
            xmlDoc.SelectSingleNode("/summary/general").AppendChild(xmlElement);
        }

        /// <summary>
        /// Appends one lineitem under /summary/total, with children in the order dll, total, pass,
        /// fail, status. The counts arrive already formatted as strings.
        /// </summary>
        private static void addTotalElement(XmlDocument xmlDoc, string dll, string total, string pass, string fail, string status)
        {
            XmlElement lineitem = xmlDoc.CreateElement("lineitem");
            XmlElement dllNode = xmlDoc.CreateElement("dll");
            dllNode.InnerXml = dll;
            XmlElement totalNode = xmlDoc.CreateElement("total");
            totalNode.InnerXml = total;
            XmlElement passNode = xmlDoc.CreateElement("pass");
            passNode.InnerXml = pass;
            XmlElement failNode = xmlDoc.CreateElement("fail");
            failNode.InnerXml = fail;
            XmlElement statusNode = xmlDoc.CreateElement("status");
            statusNode.InnerText = status;
            lineitem.AppendChild(dllNode);
            lineitem.AppendChild(totalNode);
            lineitem.AppendChild(passNode);
            lineitem.AppendChild(failNode);
            lineitem.AppendChild(statusNode);
            xmlDoc.SelectSingleNode("/summary/total").AppendChild(lineitem);
        }
    }
}
