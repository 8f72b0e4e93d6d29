using System;
using System.Collections.Generic;

namespace ELMLib
{
    public enum RuleType
    {
        /// <summary>Matching events are kept in the repository and the database.</summary>
        EventLogAlert,
        /// <summary>Matching events are mailed as they are collected.</summary>
        RealTime,
        Always,
        NotifyOnStart,
        Custom,
        Aggregated
    }

    /// <summary>
    /// The mail an alert rule sends; placeholders are the words of CustomAlertTemplateAvalibleWords
    /// between '#' signs.
    /// </summary>
    public class CustomAlertTemplate
    {
        public const string DefaultBody =
            "Computer: #" + CustomAlertTemplateAvalibleWords.COMPUTER_NAME + "#<br/>" +
            "Date and time: #" + CustomAlertTemplateAvalibleWords.DATE_TIME + "#<br/>" +
            "Event log: #" + CustomAlertTemplateAvalibleWords.EVENT_LOG_NAME + "#<br/>" +
            "Event ID: #" + CustomAlertTemplateAvalibleWords.EVENT_ID + "#<br/>" +
            "Source: #" + CustomAlertTemplateAvalibleWords.EVENT_SOURCE + "#<br/>" +
            "Type: #" + CustomAlertTemplateAvalibleWords.EVENT_TYPE + "#<br/>" +
            "Category: #" + CustomAlertTemplateAvalibleWords.EVENT_CATEGORY + "#<br/>" +
            "User: #" + CustomAlertTemplateAvalibleWords.USER_NAME + "#<br/>" +
            "Description:<br/>#" + CustomAlertTemplateAvalibleWords.FULL_MESSAGE + "#<br/>" +
            "Generated on #" + CustomAlertTemplateAvalibleWords.ELLAVAN_SERVER + "#";

        public string Subject = string.Empty;
        public string Body = string.Empty;
    }

    public static class CustomAlertTemplateAvalibleWords
    {
        public const string COMPUTER_NAME = "COMPUTER_NAME";
        public const string DATE_TIME = "DATE_TIME";
        public const string EVENT_CATEGORY = "EVENT_CATEGORY";
        public const string EVENT_ID = "EVENT_ID";
        public const string EVENT_LOG_NAME = "EVENT_LOG_NAME";
        public const string EVENT_SOURCE = "EVENT_SOURCE";
        public const string EVENT_TYPE = "EVENT_TYPE";
        public const string USER_NAME = "USER_NAME";
        public const string FULL_MESSAGE = "FULL_MESSAGE";
        public const string ELLAVAN_SERVER = "ELLAVAN_SERVER";
        /// <summary>Followed by the 1-based index of an insertion string: #STRING1#.</summary>
        public const string STRING = "STRING";
        public const string ALRET_RULE_NAME = "ALERT_RULE_NAME";
    }

    /// <summary>
    /// An alert rule: the filters an event must pass (and must not pass), and whom to tell.
    /// </summary>
    public class Rule : ICloneable
    {
        public string Name = string.Empty;
        public string Description = string.Empty;
        public bool Enabled = true;
        public RuleType Type;
        public List<Filter> IncludingFilters = new List<Filter>();
        public List<Filter> ExcludingFilters = new List<Filter>();
        public bool SendAlerts;
        public bool UseDefaultAdmin = true;
        public List<string> AdminEmails = new List<string>();
        public CustomAlertTemplate CustomTemplate = new CustomAlertTemplate();
        /// <summary>Alerts gathered into one mail; at least 1.</summary>
        public int AlertsPerMassage = 1;

        /// <summary>
        /// A deep copy: the filters, recipients and template are the clone's own, so a run may change
        /// them without touching the profile's rule.
        /// </summary>
        public object Clone()
        {
            Rule copy = (Rule)MemberwiseClone();
            copy.IncludingFilters = CloneFilters(IncludingFilters);
            copy.ExcludingFilters = CloneFilters(ExcludingFilters);
            copy.AdminEmails = new List<string>(AdminEmails);
            copy.CustomTemplate = new CustomAlertTemplate();
            copy.CustomTemplate.Subject = CustomTemplate.Subject;
            copy.CustomTemplate.Body = CustomTemplate.Body;
            return copy;
        }

        static List<Filter> CloneFilters(List<Filter> filters)
        {
            List<Filter> copies = new List<Filter>(filters.Count);
            foreach (Filter filter in filters)
                copies.Add((Filter)filter.Clone());
            return copies;
        }
    }

    public class RuleCollection : List<Rule>
    {
    }
}
