namespace PMSERVICELib
{
    using System;

    /// <summary>
    /// Settings object of the secret manager. Its slice of the type library is missing, and no caller reads a member
    /// of it.
    /// </summary>
    public interface ISettings
    {
    }

    /// <summary>
    /// The members of the service's secret manager that ProfilePreload calls by name.
    /// </summary>
    public interface ISecretManager
    {
        int CustomLoad(string FileName);

        string GetSidByLogin(string login);

        bool IsSecretExist(string sid);

        /// <summary>
        /// Questions and answers each come as one string, every entry followed by a NUL; expire marks the
        /// preloaded profile expired.
        /// </summary>
        void SetSecretPreloadAspNet(string sid, string questions, string answers, bool expire);

        void SetVerEmail(string sid, string email);

        bool UseEmailVerification();

        ISettings Settings { get; }
    }

    /// <summary>
    /// Secret manager coclass of the PMSERVICE service. Its CLSID is not in the tree, so it is not activated through
    /// COM: it creates the service's object by the ProgID "PMSERVICE.SecretManager", the type of that name in the
    /// PMSERVICE assembly beside this one, and passes every call to it.
    /// </summary>
    public class SecretManagerClass : ISecretManager, _ISecretManagerEvents_Event
    {
        private readonly ISecretManager m_server = (ISecretManager)Activator.CreateInstance(Type.GetType("PMSERVICE.SecretManager, PMSERVICE", true));

        public virtual int CustomLoad(string FileName) { return m_server.CustomLoad(FileName); }

        public virtual string GetSidByLogin(string login) { return m_server.GetSidByLogin(login); }

        public virtual bool IsSecretExist(string sid) { return m_server.IsSecretExist(sid); }

        public virtual void SetSecretPreloadAspNet(string sid, string questions, string answers, bool expire) { m_server.SetSecretPreloadAspNet(sid, questions, answers, expire); }

        public virtual void SetVerEmail(string sid, string email) { m_server.SetVerEmail(sid, email); }

        public virtual bool UseEmailVerification() { return m_server.UseEmailVerification(); }

        public virtual ISettings Settings { get { return m_server.Settings; } }
    }
}
