/// <summary>
/// Bundles a rule with a label, an owner string and a list of event log records. The constructor
/// starts the list empty. Each getter returns its stored reference and each setter replaces it.
/// </summary>
internal sealed class RuleContext {
    private string label;
    private string owner;
    private System.Collections.Generic.List<RepositoryLib.EventLogRecord> records;
    private ELMLib.Rule rule;
    public RuleContext(ELMLib.Rule rule, string label, string owner) {
        this.rule = rule;
        this.label = label;
        this.owner = owner;
        // The list starts empty rather than null, so callers can add records right after
        // construction.
        records = new System.Collections.Generic.List<RepositoryLib.EventLogRecord>();
    }
    public ELMLib.Rule GetRule() {
        ELMLib.Rule result = rule;
        return result;
    }
    public void SetRule(ELMLib.Rule value) {
        rule = value;
    }
    public System.Collections.Generic.List<RepositoryLib.EventLogRecord> GetRecords() {
        // This returns the stored list itself, not a copy, so changes the caller makes show up in
        // this context.
        System.Collections.Generic.List<RepositoryLib.EventLogRecord> result = records;
        return result;
    }
    public void SetRecords(System.Collections.Generic.List<RepositoryLib.EventLogRecord> value) {
        // This replaces the stored reference, so the previous list is no longer held here.
        records = value;
    }
    public string GetLabel() {
        string result = label;
        return result;
    }
    public void SetLabel(string value) {
        label = value;
    }
    public string GetOwner() {
        string result = owner;
        return result;
    }
    public void SetOwner(string value) {
        owner = value;
    }
}
