// Stand-in for the paid Rebex library's Imap and ImapFolder, handing the work on to MailKit's ImapClient.
using System.Collections.Generic;
using System.Linq;
using MailKit;
using MailKit.Net.Imap;

namespace Rebex.Net
{
    public sealed class Imap : MailSession<ImapClient>
    {
        private IMailFolder selected;

        public Imap() : base(new ImapClient())
        {
        }

        public MailSettings Settings { get; } = new MailSettings();

        /// <summary>The folders at the top of the personal namespace.</summary>
        public List<ImapFolder> GetFolderList() => List(Client.GetFolder(Client.PersonalNamespaces[0]));

        /// <summary>The folders directly under the folder with this full name.</summary>
        public List<ImapFolder> GetFolderList(string folderName) => List(Client.GetFolder(folderName));

        private static List<ImapFolder> List(IMailFolder parent) =>
            parent.GetSubfolders().Select(f => new ImapFolder(f.FullName, f.DirectorySeparator.ToString())).ToList();

        public void SelectFolder(string folderName)
        {
            selected = Client.GetFolder(folderName);
            selected.Open(FolderAccess.ReadWrite);
        }

        /// <summary>The messages of the selected folder.</summary>
        public IList<IMessageSummary> GetMessageList() => selected.Fetch(0, -1, MessageSummaryItems.UniqueId);
    }

    public sealed class ImapFolder
    {
        public ImapFolder(string name, string delimiter)
        {
            Name = name;
            Delimiter = delimiter;
        }

        /// <summary>The full name, its levels parted by Delimiter.</summary>
        public string Name { get; }

        public string Delimiter { get; }
    }
}
