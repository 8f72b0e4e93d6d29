using System.Reflection;
using Xunit;

namespace Security.Tests
{
    [Collection("WinForms")]
    public class SaitStarterTests
    {
        [Fact]
        public void NoAddressShowsTheErrorBox()
        {
            MethodInfo main = Assembly.LoadFrom(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "SaitStarter.exe"))
                .GetType("SaitStarter.MainClass").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            string shown = null;
            Run.WithMessageBoxes(() => main.Invoke(null, new object[] { new string[0] }), t => shown = t);
            Assert.StartsWith("Error during start site: ", shown);
        }
    }
}
