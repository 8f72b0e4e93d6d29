using System.IO;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

[assembly: InternalsVisibleTo("Security.Tests")]

/// <summary>
/// Where the profiles live and what a new profile holds. Profiles and the lists of reported disks
/// and servers are kept in one folder under the common application data folder.
/// </summary>
public static class Constants
{
    public static readonly string strProfilesPath = Path.DirectorySeparatorChar + Path.Combine("EllaVan", "DSM", "Profiles") + Path.DirectorySeparatorChar;
    public const string strDefaultProfileName = "Default";
    public const string strDefaultServerName = "localhost";
}

/// <summary>
/// The product code the full edition shows in its About box. The code is not in the tree.
/// </summary>
public static class NwMailProcessor
{
    public static string strProductCode = string.Empty;
}

public enum ProductKind
{
    AWP
}

/// <summary>
/// Saves an object to an XML file and reads it back.
/// </summary>
public static class ProfileSerializer<T>
{
    public static void Save(string path, T value)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(T));
        using (StreamWriter writer = new StreamWriter(path))
        {
            serializer.Serialize(writer, value);
        }
    }

    public static T Load(string path)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(T));
        using (StreamReader reader = new StreamReader(path))
        {
            return (T)serializer.Deserialize(reader);
        }
    }
}
