namespace sessioninterfaces
{
    /// <summary>
    /// Interface to access to session object
    /// </summary>
    public interface IChangeReporterSession
    {
        /// <summary>
        /// Can be the date session was created in your case
        /// </summary>
        string Name { get; }
        /// <summary>
        /// Which provider created the session.
        /// </summary>
        eSessionProvider Provider { get; }
        string Description { get; }
        SessionStatus Status { get; set; }
        string ErrorText { get; }
        /// <summary>
        /// like NTFSFileSecurity-DataSecurity_Provider.dll
        /// </summary>
        string ManagedObjectType { get; }

        System.DateTime DateTimeGenerated { get; }
        /// <summary>
        /// How to open providerClass.open in the UI: ByName or ByRepository
        /// </summary>
        ProviderParameterStyle ParameterStyle { get; }

        /// <summary>
        /// For internal provider use
        /// </summary>
        object ProviderInnerObject { get; set; }
    }
}
