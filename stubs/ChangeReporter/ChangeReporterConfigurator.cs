// Stands in for the product's management console, which is not in the tree: what it keeps of its
// configuration (EllaVan.ChangeReporterConfigurator). The configuration is one XML file, named by the
// environment variable CHANGEREPORTER_CONFIG, else ChangeReporterConfiguration.xml in the console's
// repository folder. Its MetaProviders say which provider plug-ins are installed (name, order, the
// assembly and entry class the console loads, the managed object types they serve); its folder tree
// holds the managed objects and their provider references with each provider's own settings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Serialization;
using EllaVan.ChangeReporterProviderInterfaces;
using PrivaLio;
using sessioninterfaces;

namespace EllaVan.ChangeReporterConfigurator
{
    /// <summary>Names of the console's installation.</summary>
    public static class ConfigurationSettings
    {
        public static string EllaVanManagamentConsoleName = "Management Console";

        /// <summary>Folder of the console's report files, with its trailing separator.</summary>
        public static string EllaVanChangeReporterReportFolderPath =
            Path.Combine(Shared_Methods.GetConsoleDefaultRepositaryPath(), "Reports") + Path.DirectorySeparatorChar;
    }

    public enum ManagedObjectState
    {
        eNonVirtualServer_MAO,
        eVirtualServer_MAO
    }

    /// <summary>The session panel a provider shows for one session of a reference.</summary>
    public interface ISessionControl
    {
        void Initialize(ProviderReference providerReference, IChangeReporterSession session, IChangeReporterSession previousSession);
    }

    /// <summary>The console's configuration: its settings, installed providers and managed objects.</summary>
    public class ChangeReporterConfigurator
    {
        private readonly Dictionary<string, ProviderInterfaces> loaded = new Dictionary<string, ProviderInterfaces>();

        public Configuration Configuration { get; private set; }

        public static string ConfigurationFile
        {
            get
            {
                string file = Environment.GetEnvironmentVariable("CHANGEREPORTER_CONFIG");
                return string.IsNullOrEmpty(file) ? Path.Combine(Shared_Methods.GetConsoleDefaultRepositaryPath(), "ChangeReporterConfiguration.xml") : file;
            }
        }

        public Dictionary<string, MetaProvider> MetaProviders
        {
            get { return Configuration.MetaProviders.ToDictionary(p => p.Name); }
        }

        /// <summary>Reads the configuration file; a missing file is an empty configuration.</summary>
        public void Load()
        {
            Configuration = File.Exists(ConfigurationFile) ? XmlUtility.XmlStr2Obj<Configuration>(File.ReadAllText(ConfigurationFile)) : new Configuration();
            Attach(Configuration.ConfigurationRoot);
        }

        public void Save()
        {
            Attach(Configuration.ConfigurationRoot);
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(ConfigurationFile)));
            File.WriteAllText(ConfigurationFile, XmlUtility.Obj2XmlStr(Configuration), Encoding.Unicode);
        }

        /// <summary>Ties each provider reference to its managed object, this console and its provider's order.</summary>
        private void Attach(Folder folder)
        {
            foreach (ManagedObject mo in folder.ManagedObjects)
                foreach (ProviderReference reference in mo.ProviderReferences)
                    Attach(reference, mo);
            foreach (Folder sub in folder.Folders)
                Attach(sub);
        }

        public void Attach(ProviderReference reference, ManagedObject managedObject)
        {
            reference.ManagedObject = managedObject;
            reference.ChangeReporterConfigurator = this;
            MetaProvider meta = Configuration.MetaProviders.Find(p => p.Name == reference.ProviderName);
            reference.ProviderOrder = meta == null ? 0 : meta.ProviderOrder;
            reference.ProviderDisplayName = meta == null ? reference.ProviderName : meta.DisplayName;
        }

        /// <summary>The installed provider of that name, its entry class created from the assembly its entry names.</summary>
        public ProviderInterfaces ProviderInterfaces(string providerName)
        {
            ProviderInterfaces result;
            if (!loaded.TryGetValue(providerName, out result))
            {
                MetaProvider meta = Configuration.MetaProviders.Find(p => p.Name == providerName);
                if (meta == null)
                    throw new ArgumentException("No provider of this name is installed: " + providerName);
                string file = Path.IsPathRooted(meta.Assembly) ? meta.Assembly : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, meta.Assembly);
                Type type = Assembly.LoadFrom(file).GetType(meta.Type, true);
                result = new ProviderInterfaces(meta, (IChangeReporterProvider)Activator.CreateInstance(type));
                loaded.Add(providerName, result);
            }
            return result;
        }
    }

    [XmlRoot("ChangeReporterConfiguration")]
    public class Configuration
    {
        public List<MetaProvider> MetaProviders = new List<MetaProvider>();
        public Settings Settings = new Settings();
        public Folder ConfigurationRoot = new Folder();
    }

    public class Settings
    {
        public SMTPSettings SMTPSettings = new SMTPSettings();
        public ScheduleSettings ScheduleSettings = new ScheduleSettings();
    }

    /// <summary>The console's mail server, which the providers' reports use.</summary>
    public class SMTPSettings
    {
        public string ServerName = string.Empty;
        public int Port = 25;
        public string FromAddress = string.Empty;
        public bool UseSmtpAuthChecked;
        public bool UseSSL;
        public bool UseSSLImpliced;
        public string UserName = string.Empty;
        /// <summary>The password as stored, encoded.</summary>
        public string UserPassword = string.Empty;

        [XmlIgnore]
        public string UnencryptedUserPassword
        {
            get { return AD_Utils.DecodeString(UserPassword) ?? string.Empty; }
            set { UserPassword = AD_Utils.EncodeString(value); }
        }
    }

    /// <summary>The account of the console's scheduled tasks (the password encoded as given).</summary>
    public class ScheduleSettings
    {
        public string AccountName = string.Empty;
        public string AccountPassword = string.Empty;

        /// <summary>Puts the account on the console's report delivery task, its synchronization service.</summary>
        public void RefreshReportDeliveryScheduleTask()
        {
            var tasks = new PrivaLio.TaskScheduler.ScheduledTasks();
            string name = string.Format("{0} Synchronization Service", ConfigurationSettings.EllaVanManagamentConsoleName);
            if (!tasks.GetTaskNames().Contains(name))
                return;
            PrivaLio.TaskScheduler.Task task = tasks.OpenTask(name);
            task.SetAccountInformation(AccountName, AD_Utils.DecodeString(AccountPassword));
            task.Save();
            task.Close();
        }
    }

    /// <summary>An installed provider as the configuration lists it.</summary>
    public class MetaProvider
    {
        [XmlAttribute] public string Name;
        [XmlAttribute] public string DisplayName;
        [XmlAttribute] public int ProviderOrder;
        /// <summary>File of the provider's assembly, beside the console unless rooted.</summary>
        [XmlAttribute] public string Assembly;
        /// <summary>Full name of its entry class, an IChangeReporterProvider.</summary>
        [XmlAttribute] public string Type;
        [XmlElement("ManagedObjectType")]
        public List<ManagedObjectType> ManagedObjectTypes = new List<ManagedObjectType>();
    }

    /// <summary>A kind of managed object a provider serves, by its type GUID.</summary>
    public class ManagedObjectType
    {
        [XmlAttribute] public string Guid;
        [XmlAttribute] public string TypeName;
    }

    /// <summary>An installed provider and its entry class.</summary>
    public class ProviderInterfaces
    {
        public ProviderInterfaces(MetaProvider meta, IChangeReporterProvider provider)
        {
            Meta = meta;
            Provider = provider;
        }

        public MetaProvider Meta { get; private set; }
        public IChangeReporterProvider Provider { get; private set; }
    }

    public class Folder
    {
        [XmlAttribute] public string Name = string.Empty;
        [XmlElement("ManagedObject")] public List<ManagedObject> ManagedObjects = new List<ManagedObject>();
        [XmlElement("Folder")] public List<Folder> Folders = new List<Folder>();
    }

    /// <summary>A domain, OU or other object the console reports on, with the providers that serve it.</summary>
    public class ManagedObject
    {
        /// <summary>The name in encoded form (Shared_Methods.ConvertNormalToEncodedManObjName).</summary>
        [XmlAttribute] public string Name = string.Empty;
        [XmlAttribute] public string TypeGUID = string.Empty;
        [XmlAttribute] public string TypeName = string.Empty;
        [XmlAttribute] public bool UseDefaultAccount = true;
        [XmlAttribute] public string AccountName = string.Empty;
        [XmlAttribute] public string AccountPassword = string.Empty;
        [XmlElement("ProviderReference")] public List<ProviderReference> ProviderReferences = new List<ProviderReference>();

        private string displayName;

        /// <summary>The name as shown, such as corp.example/Sales for an OU; the decoded Name unless set.</summary>
        [XmlAttribute]
        public string DisplayName
        {
            get { return string.IsNullOrEmpty(displayName) ? Shared_Methods.ConvertEncodedManObjNameToNormal(Name) : displayName; }
            set { displayName = value; }
        }

        /// <summary>The type of the managed object among those the provider serves; null when it serves no such type.</summary>
        public static ManagedObjectType ManagedObjectTypeDescriptor(ManagedObject managedObject, ProviderInterfaces providerInterfaces)
        {
            return providerInterfaces.Meta.ManagedObjectTypes.Find(t => new Guid(t.Guid) == new Guid(managedObject.TypeGUID));
        }

        /// <summary>Lets go of the references' ties to the console.</summary>
        public void Release()
        {
            foreach (ProviderReference reference in ProviderReferences)
                reference.Release();
        }
    }

    /// <summary>A provider's place on a managed object, with the provider's settings for it.</summary>
    public class ProviderReference : IChangeReporterProviderClientProxy
    {
        [XmlAttribute] public string ProviderName = string.Empty;
        [XmlAttribute] public string ManagedObjectName { get; set; }
        [XmlAttribute] public bool IsFilledByUser;
        public string ProviderConfiguration { get; set; }

        [XmlIgnore] public object ChangeReporterConfigurator { get; set; }
        [XmlIgnore] public object ManagedObject { get; set; }
        [XmlIgnore] public int ProviderOrder { get; set; }
        [XmlIgnore] public string ProviderDisplayName { get; set; }

        [XmlIgnore]
        public string ManagedObjectDisplayName
        {
            get { return ((ManagedObject)ManagedObject).DisplayName; }
        }

        [XmlIgnore]
        public ProviderInterfaces ProviderInterfaces
        {
            get { return ((ChangeReporterConfigurator)ChangeReporterConfigurator).ProviderInterfaces(ProviderName); }
        }

        public void Release()
        {
            ChangeReporterConfigurator = null;
            ManagedObject = null;
        }
    }
}
