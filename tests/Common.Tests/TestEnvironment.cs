using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class ModuleInitializerAttribute : Attribute { }
}

namespace Common.Tests
{
    /// <summary>
    /// The tests run in the test host's own domain (a second domain's unload crashes Mono), so
    /// its base is pointed at the folder of the tests, where the build puts Common\, before the
    /// library is first touched, as a program's base is its own folder.
    /// </summary>
    internal static class TestEnvironment
    {
        [ModuleInitializer]
        internal static void UseTestFolderAsBase()
        {
            var setup = (AppDomainSetup)typeof(AppDomain).GetProperty("SetupInformationNoCopy", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(AppDomain.CurrentDomain);
            setup.ApplicationBase = Path.GetDirectoryName(typeof(TestEnvironment).Assembly.Location) + "/";
        }
    }
}
