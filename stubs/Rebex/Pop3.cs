// Stand-in for the paid Rebex library's Pop3, handing the work on to MailKit's Pop3Client.
using MailKit.Net.Pop3;

namespace Rebex.Net
{
    public sealed class Pop3 : MailSession<Pop3Client>
    {
        public Pop3() : base(new Pop3Client())
        {
        }

        public MailSettings Settings { get; } = new MailSettings();

        public int GetMessageCount() => Client.GetMessageCount();
    }
}
