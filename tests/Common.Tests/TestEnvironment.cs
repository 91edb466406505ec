using System;
using System.IO;
using System.Reflection;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: TestFramework("Common.Tests.TestEnvironment", "Common.Tests")]

namespace Common.Tests
{
    /// <summary>
    /// The tests run in the test host's own domain (a second domain's unload crashes Mono), so
    /// before any test touches the library the domain's base is pointed at the folder of the
    /// tests, where the build puts Common\, as a program's base is its own folder.
    /// </summary>
    public class TestEnvironment : XunitTestFramework
    {
        public TestEnvironment(IMessageSink messageSink) : base(messageSink)
        {
            var setup = (AppDomainSetup)typeof(AppDomain).GetProperty("SetupInformationNoCopy", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(AppDomain.CurrentDomain);
            setup.ApplicationBase = Path.GetDirectoryName(typeof(TestEnvironment).Assembly.Location) + "/";
        }
    }
}
