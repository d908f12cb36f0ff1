// Stand-in for the paid Rebex library's Ews (Exchange Web Services) and its folder, item and page
// types. No Exchange server can be had here: Connect refuses, so the form's code runs to its error
// path, and the members after it are never reached.
using System;

namespace Rebex.Net
{
    public sealed class Ews : IDisposable
    {
        private static Exception NotHere() => new NotSupportedException("Exchange Web Services cannot be reached from here.");

        public void Connect(string serverName) => throw NotHere();
        public void Login(string userName, string password) => throw NotHere();
        public EwsFolderId GetFolderId(EwsFolderId folder) => throw NotHere();
        public EwsItem FindFolder(EwsFolderId parent, string folderName) => throw NotHere();
        public bool FolderExists(EwsFolderId folder) => throw NotHere();
        public EwsItem[] GetMessageList(EwsFolderId folder, EwsPageView view) => throw NotHere();
        public void GetMailMessage(EwsFolderId message) => throw NotHere();
        public void SendMessage(string from, string to, string subject, string body) => throw NotHere();

        public void Disconnect()
        {
        }

        public void Dispose()
        {
        }
    }

    public sealed class EwsFolderId
    {
        public static readonly EwsFolderId Root = new EwsFolderId();
    }

    public sealed class EwsItem
    {
        public EwsFolderId Id { get; set; }
    }

    public sealed class EwsPageView
    {
        public static EwsPageView CreateIndexed(int offset, int count) => new EwsPageView();
    }
}
