/// <summary>
/// Carries the domain, user name and old and new passwords that PasswordService hands to either
/// password route. ToString formats only the domain and user name, so the trace line built from it
/// leaves both passwords out.
/// </summary>
internal sealed class PasswordChangeRequest
{
    private string m_domain;
    private string m_userName;
    private string m_oldPassword;
    private string m_newPassword;

    public string GetDomain()
    {
        return m_domain;
    }

    public void SetDomain(string value)
    {
        m_domain = value;
    }

    public string GetUserName()
    {
        return m_userName;
    }

    public void SetUserName(string value)
    {
        m_userName = value;
    }

    public string GetOldPassword()
    {
        return m_oldPassword;
    }

    public void SetOldPassword(string value)
    {
        m_oldPassword = value;
    }

    public string GetNewPassword()
    {
        return m_newPassword;
    }

    public void SetNewPassword(string value)
    {
        m_newPassword = value;
    }

    public override string ToString()
    {
        return string.Format(StringResolver.Resolve(-1679457121), GetDomain(), GetUserName());
    }
}
