using System.Collections.Generic;
using System.Data;
using System.Linq;
using LS.Models.Helpdesk;

namespace LS.WS
{
    /// <summary>
    /// What the helpdesk's mail settings page (configuration/HelpdeskEmail/Default.aspx) shows.
    /// </summary>
    public static class HelpdeskEmail
    {
        /// <summary>
        /// The mailboxes (htblEmailAccounts), the setup (the first row of htblHelpdeskSetup; null
        /// without one), the filters, templates, mail rules and closing rules, the scanning servers
        /// that fetch the mail; hasherror when a stored password was encrypted under a key that no
        /// scanning server has (tsysASServers.EncryptionKeyHash); BasicAuthenticationConfigured when
        /// a mailbox signs in with a password.
        /// </summary>
        public static void Load(ref DataTable accounts, ref DataRow setup, ref DataTable filters, ref Dictionary<int, EmailTemplate> templates, ref DataTable rules,
            ref Dictionary<int, AutomaticClosingRule> automaticClose, ref DataTable scanservers, ref bool hasherror, ref bool basicAuthenticationConfigured)
        {
            accounts = DB.ExecuteDataset("SELECT AccountID, Address, DisplayName, ServerIncoming, ServerOutgoing, PasswordIncoming, PasswordKeyHash FROM htblEmailAccounts ORDER BY Address");
            setup = DB.ExecuteDataset("SELECT * FROM htblHelpdeskSetup").AsEnumerable().FirstOrDefault();
            filters = DB.ExecuteDataset("SELECT ID, Filter FROM htblEmailFilters ORDER BY Filter");
            templates = DB.ExecuteDataset("SELECT ID, Name, Subject FROM htblEmailTemplates ORDER BY Name").AsEnumerable()
                .ToDictionary(row => row.Field<int>("ID"), row => new EmailTemplate { Id = row.Field<int>("ID"), Name = row.Field<string>("Name"), Subject = row.Field<string>("Subject") });
            rules = DB.ExecuteDataset("SELECT ID, Name FROM htblEmailRules ORDER BY Name");
            automaticClose = DB.ExecuteDataset("SELECT ID, State, Days FROM htblAutomaticClosingRules ORDER BY Days").AsEnumerable()
                .ToDictionary(row => row.Field<int>("ID"), row => new AutomaticClosingRule { Id = row.Field<int>("ID"), State = row.Field<string>("State"), Days = row.Field<int>("Days") });
            scanservers = DB.ExecuteDataset("SELECT Servername, EncryptionKeyHash FROM tsysASServers ORDER BY Servername");
            var keys = scanservers.AsEnumerable().Select(row => row.Field<string>("EncryptionKeyHash")).ToList();
            hasherror = accounts.AsEnumerable().Any(row => row["PasswordKeyHash"] is string hash && !keys.Contains(hash));
            basicAuthenticationConfigured = accounts.AsEnumerable().Any(row => !string.IsNullOrEmpty(row["PasswordIncoming"] as string));
        }
    }
}
