/*
 * Argument set that adds no fields and keeps the base hooks, which do nothing.
 */
namespace Sunny.MailSender.Args
{
    public class NormArg : BaseArg
    {
    }
}
