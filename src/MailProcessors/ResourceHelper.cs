/*
 * Loads an XSLT stylesheet embedded in the assembly. The resource name is a fixed namespace prefix
 * plus the file name, e.g. "summary.xslt" becomes
 * "Sunny.MailSender.MailTemplates.BizToolsTestReport.summary.xslt".
 */
using System.Reflection;
using System.Xml;
using System.Xml.Xsl;

namespace Sunny.MailSender.MailProcessors
{
    internal static class ResourceHelper
    {
        internal static XslCompiledTransform LoadResourceXslt(string fileName)
        {
            var resourceName = "Sunny.MailSender.MailTemplates.BizToolsTestReport." + fileName;
            
            using (var resource = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
            {
                var resourceXmlReader = new XmlTextReader(resource);
                var transform = new XslCompiledTransform();
                // Loading finishes inside the using block, so the returned transform does not need
                // the stream once it is disposed.
                transform.Load(resourceXmlReader);
                return transform;
            }
        }
    }
}
