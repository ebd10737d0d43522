using System;

namespace Sunny.MailSender.Args
{
    /// <summary>
    /// Specifies that an argument value is required to be set when the associated parameter is used.
    /// </summary>
    [AttributeUsage(System.AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
    public sealed class RequiredAttribute : System.Attribute
    {
        /// <summary>
        /// Marker only. With Inherited = true, derived argument classes keep the requirement on
        /// properties declared in BaseArg.
        /// </summary>
        public RequiredAttribute()
        {
        }
    }
}
