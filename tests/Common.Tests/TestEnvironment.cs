using System;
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
    /// The test runner's domain base lacks the closing separator under Mono, which a program's
    /// own domain always has; the library appends folder names to it, so it is closed here
    /// before the library is first touched.
    /// </summary>
    internal static class TestEnvironment
    {
        [ModuleInitializer]
        internal static void CloseBaseDirectory()
        {
            var setup = (AppDomainSetup)typeof(AppDomain).GetProperty("SetupInformationNoCopy", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(AppDomain.CurrentDomain);
            if (!setup.ApplicationBase.EndsWith("/"))
            {
                setup.ApplicationBase += "/";
            }
        }
    }
}
