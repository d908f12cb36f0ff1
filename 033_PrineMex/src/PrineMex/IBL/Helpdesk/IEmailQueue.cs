namespace PrineMex.IBL.Helpdesk;

/// <summary>
/// The helpdesk's queue of mail to process, handed to the mailbox cache; no file of the service
/// calls into it yet.
/// </summary>
public interface IEmailQueue
{
}
