/*
 * Holds an optional id range, paging values, an archive flag and a name, where a null field means
 * the setting is unset. DescribeFilters turns each of the five numeric and flag settings into one
 * readable line. ToString packs the same five into one string. Neither uses the name.
 */
using System.Collections.Generic;

internal sealed class FilterOptions
{
    private string m_filterName;
    private int? m_startId;
    private int? m_endId;
    private int? m_limit;
    private int? m_offset;
    private bool? m_includeArchived;

    /// <summary>
    /// All fields stay null, so every line from DescribeFilters takes its unset text.
    /// </summary>
    public FilterOptions()
    {
    }

    /// <summary>
    /// Every numeric and flag field gets a value here, but the name stays null.
    /// </summary>
    public FilterOptions(int startId, int endId, int limit, int offset, bool includeArchived)
    {
        m_startId = startId;
        m_endId = endId;
        m_limit = limit;
        m_offset = offset;
        m_includeArchived = includeArchived;
    }

    public int? GetStartId()
    {
        return m_startId;
    }

    public void SetStartId(int? value)
    {
        m_startId = value;
    }

    public int? GetEndId()
    {
        return m_endId;
    }

    public void SetEndId(int? value)
    {
        m_endId = value;
    }

    public int? GetLimit()
    {
        return m_limit;
    }

    public void SetLimit(int? value)
    {
        m_limit = value;
    }

    public int? GetOffset()
    {
        return m_offset;
    }

    public void SetOffset(int? value)
    {
        m_offset = value;
    }

    public bool? GetIncludeArchived()
    {
        return m_includeArchived;
    }

    public void SetIncludeArchived(bool? value)
    {
        m_includeArchived = value;
    }

    public string GetFilterName()
    {
        return m_filterName;
    }

    public void SetFilterName(string value)
    {
        m_filterName = value;
    }

    /// <summary>
    /// Each if/else adds exactly one line, so the list always has five entries, in the order start,
    /// offset, limit, end, archive.
    /// </summary>
    public List<string> DescribeFilters()
    {
        List<string> lines = new List<string>();

        // Start id and offset go through string.Format, while limit and end id are appended to a
        // fixed prefix.
        if (GetStartId().HasValue)
            lines.Add(string.Format(StringResolver.Resolve(-1679457053), GetStartId()));
        else
            lines.Add(StringResolver.Resolve(-1679457093));

        if (!GetOffset().HasValue)
            lines.Add(StringResolver.Resolve(-1679457241));
        else
            lines.Add(string.Format(StringResolver.Resolve(-1679457207), GetOffset().ToString()));

        if (!GetLimit().HasValue)
            lines.Add(StringResolver.Resolve(-1679457164));
        else
            lines.Add(StringResolver.Resolve(-1679456867) + GetLimit().ToString());

        if (!GetEndId().HasValue)
            lines.Add(StringResolver.Resolve(-1679456846));
        else
            lines.Add(StringResolver.Resolve(-1679456805) + GetEndId().ToString());

        // Three outcomes, unset, true and false, each get their own text.
        if (!GetIncludeArchived().HasValue)
            lines.Add(StringResolver.Resolve(-1679456776));
        else if (GetIncludeArchived().Value)
            lines.Add(StringResolver.Resolve(-1679457758));
        else
            lines.Add(StringResolver.Resolve(-1679457542));

        return lines;
    }

    /// <summary>
    /// A null setting is passed as a null argument, which string.Format writes as an empty string.
    /// </summary>
    public override string ToString()
    {
        return string.Format(StringResolver.Resolve(-1679456986),
            GetStartId(),
            GetEndId(),
            GetLimit(),
            GetOffset(),
            GetIncludeArchived());
    }
}
