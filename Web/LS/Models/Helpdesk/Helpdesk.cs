namespace LS.Models.Helpdesk
{
    /// <summary>
    /// A mail template of the helpdesk (htblEmailTemplates).
    /// </summary>
    public class EmailTemplate
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string Subject { get; set; }
    }

    /// <summary>
    /// A rule that closes tickets left in a state for a number of days (htblAutomaticClosingRules).
    /// </summary>
    public class AutomaticClosingRule
    {
        public int Id { get; set; }

        public string State { get; set; }

        public int Days { get; set; }
    }
}
