using System.Linq;

namespace Sunny.MailSender.Args
{
    /// <summary>
    /// Base for every operation's arguments. CommandLineHelper fills the public properties by
    /// reflection, keyed by each Command name, and a missing Required one aborts parsing.
    /// </summary>
    public abstract class BaseArg
    {
        
        /// <summary>
        /// Specifies the email address of the person sending the mail
        /// </summary>
        [Required]
        [Command("-from")]
        public string MailFrom { get; set; }


        /// <summary>
        /// Specifies the email address(s) of the recipient(s)
        /// </summary>
        [Required]
        [Command("-to")]
        public string MailTo { get; set; }


        /// <summary>
        /// Specifies the email address(s) to which a carbon copy of the mail is to be sent.
        /// </summary>
        [Command("-cc")]
        public string MailCC { get; set; }
    
        /// <summary>
        /// Identifies the subject of the mail.
        /// </summary>
        [Command("-subject")]
        public string MailSubject { get; set; }


        /// <summary>
        /// Specifies the body text of the mail item.
        /// </summary>
        [Command("-body")]
        public string MailBody { get; set; }


        /// <summary>
        /// Identifies the operation type.
        /// </summary>
        [Required]        
        [Command("-type")]
        public string OperationType { get; set; }

       
        /// <summary>
        /// Hook run by Program before the mail is sent. It does nothing by default, so MailSubject
        /// stays as given on the command line.
        /// </summary>
        public virtual void PrepareMailSubject()
        {

        }

        /// <summary>
        /// Hook run after the subject hook and before sending. Overrides may set MailBody; a body
        /// that is still null is sent empty.
        /// </summary>
        public virtual void PrepareMailBody()
        {

        }
    }
}
