using System.Reflection;

// StaticInfo.Version shows the first three parts of this version on every page.
[assembly: AssemblyVersion("1.0.0.0")]
