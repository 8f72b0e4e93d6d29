namespace sessioninterfaces.ComputerCollectionTypes
{
    public partial class ADDomainSource
    {
        public ADDomainSource()
        {
        }

        public ADDomainSource(string name, ComputerType type)
        {
            Name = name;
            ComputerType = type;
        }
    }

    public partial class ADSiteSource
    {
        public ADSiteSource()
        {
        }

        public ADSiteSource(string name, ComputerType type)
        {
            Name = name;
            ComputerType = type;
        }
    }

    public partial class ComputerNameSource
    {
        public ComputerNameSource()
        {
        }

        public ComputerNameSource(string name) : base(name)
        {
        }
    }

    public partial class SQLInstanceSource
    {
        public SQLInstanceSource()
        {
        }

        public SQLInstanceSource(string name) : base(name)
        {
        }
    }

    public partial class WindowsFileShareSource
    {
        public WindowsFileShareSource()
        {
        }

        public WindowsFileShareSource(string name) : base(name)
        {
        }
    }
}
