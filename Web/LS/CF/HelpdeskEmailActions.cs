using System.Data;
using System.Linq;
using System.Web;

namespace LS.CF
{
    /// <summary>
    /// The actions of the helpdesk's mail settings (configuration/HelpdeskEmail/HelpdeskEmailActions.aspx)
    /// on its mailboxes (htblEmailAccounts). A password is stored as given, without its key hash, for the
    /// scanning service to encrypt it; "*****" keeps the stored one.
    /// </summary>
    public static class HelpdeskEmailActions
    {
        /// <summary>
        /// action=editaccount: the mailbox that id names for the page's form (a new one without an id).
        /// Posted, saveaccount saves it and deleteaccount removes it, each answering as JSON (Error,
        /// Emsg); an address without @, a missing incoming server or an unknown id is refused.
        /// </summary>
        public static DataRow Load()
        {
            var request = HttpContext.Current.Request;
            var action = request["action"];
            int.TryParse(request["id"], out var id);
            var account = DB.ExecuteDataset("SELECT * FROM htblEmailAccounts WHERE AccountID = @id", DB.NewDBParameter("@id", id)).AsEnumerable().FirstOrDefault();
            if (account == null && (id != 0 || action == "deleteaccount"))
            {
                General.Answer("The mailbox was not found.");
            }

            if (request.HttpMethod != "POST")
            {
                return account ?? DB.ExecuteDataset("SELECT * FROM htblEmailAccounts WHERE 1 = 0").NewRow();
            }

            if (action == "deleteaccount")
            {
                DB.Execute("DELETE FROM htblEmailAccounts WHERE AccountID = @id", DB.NewDBParameter("@id", id));
                General.Answer(null);
            }

            var form = request.Form;
            var address = form["address"]?.Trim() ?? string.Empty;
            var refused = action != "saveaccount" ? "Unknown action." : !address.Contains("@") ? "Please enter a valid e-mail address."
                : string.IsNullOrWhiteSpace(form["serverincoming"]) ? "Please enter the incoming mail server." : null;
            if (refused == null)
            {
                var passwords = new[] { "PasswordIncoming", "PasswordOutgoing" }.Where(name => form[name.ToLowerInvariant()] != "*****").ToList();
                var values = new[] { "Address", "DisplayName", "ServerIncoming", "ServerOutgoing" }.Concat(passwords).ToList();
                if (passwords.Count > 0)
                {
                    values.Add("PasswordKeyHash");
                }

                DB.Execute(id == 0 ? "INSERT INTO htblEmailAccounts (" + string.Join(", ", values) + ") VALUES (" + string.Join(", ", values.Select(name => "@" + name)) + ")"
                        : "UPDATE htblEmailAccounts SET " + string.Join(", ", values.Select(name => name + " = @" + name)) + " WHERE AccountID = @id",
                    values.Select(name => DB.NewDBParameter("@" + name, name == "Address" ? address : name == "PasswordKeyHash" ? null : form[name.ToLowerInvariant()]?.Trim())).Concat(new[] { DB.NewDBParameter("@id", id) }).ToArray());
            }

            General.Answer(refused);
            return null;
        }
    }
}
