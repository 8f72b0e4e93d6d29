/*
 * Stores a page's id, title, state and order behind get and set methods, without checking any
 * value. Fields never set keep their defaults: zero for the numbers, null for the title and the
 * enum's zero value for the state.
 */
using PrivaLio;

internal sealed class PageInfo
{
    public int GetPageId()
    {
        return this.pageId;
    }

    public void SetPageId(int value)
    {
        this.pageId = value;
    }

    public PageState GetPageState()
    {
        return this.pageState;
    }

    public void SetPageState(PageState value)
    {
        this.pageState = value;
    }

    public string GetPageTitle()
    {
        return this.pageTitle;
    }

    public void SetPageTitle(string value)
    {
        this.pageTitle = value;
    }

    public int GetPageOrder()
    {
        return this.pageOrder;
    }

    public void SetPageOrder(int value)
    {
        this.pageOrder = value;
    }

    private int pageId;

    private string pageTitle;

    private PageState pageState;

    private int pageOrder;
}
