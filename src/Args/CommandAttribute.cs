using System;

namespace Sunny.MailSender.Args
{
    /// <summary>
    /// Specifies the command name of the associated attribute
    /// </summary>
    [AttributeUsage(System.AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
    public class CommandAttribute : System.Attribute
    {
        /// <summary>
        /// Holds the switch text including its leading dash, for example "-from". The parser
        /// lowercases it before lookup.
        /// </summary>
        string _commandName;

        /// <summary>
        /// Gets/sets the command name of the associated attribute.
        /// </summary>
        public string CommandName
        {
            get { return _commandName; }
            set { _commandName = value; }
        }
        /// <summary>
        /// The name must match the key the user types, and matching ignores case.
        /// </summary>
        public CommandAttribute(string commandName)
        {
            CommandName = commandName;
        }
    }
}
