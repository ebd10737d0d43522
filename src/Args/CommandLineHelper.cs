/*
 * Turns the lowercased flag/value dictionary from Program into an argument object, and hands a
 * prepared argument object to the mail sender. ParseArgs picks the concrete type from the
 * operation type, then fills every public instance property, inherited ones included, by
 * reflection. SendMail passes the object's mail fields to MailSend and reports the outcome on the
 * console.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;


namespace Sunny.MailSender.Args
{
    public static class CommandLineHelper
    {
        /// <summary>
        /// parse the input arguments
        /// </summary>
        /// <param name="parameters">input arguments</param>
        /// <returns></returns>
        public static BaseArg ParseArgs(Dictionary<string, string> parameters)
        {
            BaseArg argObj = null;
            // Looks up "-type" first and falls back to "-operationtype". When neither key exists,
            // the dictionary indexer throws KeyNotFoundException.
            string operationType = parameters.ContainsKey("-type") ? parameters["-type"] : parameters["-operationtype"];

            // Type "2" selects the test-report arguments. "1" and any other value fall back to
            // NormArg, so an unknown type is not an error.
            switch (operationType.ToLowerInvariant())
            {
                case "1":
                    argObj = new NormArg();
                    break;
                case "2":
                    argObj = new BizToolsTestReportArg();
                    break;
               
                default:
                    argObj = new NormArg();
                    break;
            }
            BindingFlags bFlags = BindingFlags.Instance | BindingFlags.Public;
            PropertyInfo[] properties = argObj.GetType().GetProperties(bFlags);

            foreach (PropertyInfo property in properties)
            {
                // A property without a Command attribute is matched by its lowercased name. With
                // one, it is matched by the lowercased command, e.g. "-ResultFolder" becomes
                // "-resultfolder", which is the form Program stores its keys in.
                var propertyName = property.Name.ToLowerInvariant();               
                var commands = property.GetCustomAttributes(typeof(CommandAttribute),false);
                if (commands != null && commands.Count() > 0)
                {
                    var command = commands[0] as CommandAttribute;
                    if (command != null)
                    {
                        propertyName = command.CommandName.ToLowerInvariant();
                    }
                }

                if (parameters.ContainsKey(propertyName))
                {
                    property.SetValue(argObj, parameters[propertyName],null);
                }
                else
                {
                    // A missing optional property keeps its default of null. A missing Required
                    // one aborts parsing, with the lowercased key in the message.
                    if (property.GetCustomAttributes(typeof(RequiredAttribute), false).Count() > 0)
                    {
                        throw new Exception(string.Format("Parse command failed since '{0}' is requied", propertyName));
                    }
                }
            }
            
            return argObj;
        }

        /// <summary>
        /// send Mail
        /// </summary>
        /// <param name="mailArg"></param>
        public static void SendMail(BaseArg mailArg)
        {
            // send mail
            if (Sunny.MailSender.SendMail.MailSend(mailArg.MailFrom, mailArg.MailTo, mailArg.MailCC, mailArg.MailSubject, mailArg.MailBody ?? string.Empty))
            {
                Console.WriteLine(string.Format("Email '{0}' send to {1} successfully.", mailArg.MailSubject, mailArg.MailTo));
            }
            else
            {
                Console.WriteLine("Mail failure!");
            }
        }
    }
}
