using System;
using System.Configuration;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using FirebirdSql.Data.FirebirdClient;
using Xunit.Abstractions;
using Xunit.Sdk;

[assembly: Xunit.TestFramework("Enterprise.Tests.TestFramework", "Enterprise.Tests")]

namespace Enterprise.Tests
{
    /// <summary>
    /// xunit's own framework, without the Firebird client's pool clean-up timer: every two seconds it runs a
    /// parallel loop inside a pool's lock, and Mono's thread pool adds threads so slowly (about one per half
    /// second) that the waiting clean-ups pile up and the tests wait for the lock for minutes.
    /// </summary>
    public class TestFramework : XunitTestFramework
    {
        public TestFramework(IMessageSink sink) : base(sink)
        {
            KeepConfiguration();
            StopPoolCleanup();
            // For the same slow thread injection: the service stand-ins that the tests host answer from pool
            // threads, and a call must not wait a minute for one while other work holds the pool.
            ThreadPool.SetMinThreads(64, 64);
        }

        /// <summary>
        /// Under Mono, the first use of System.Web's HttpRuntime in a domain swaps the domain's configuration system
        /// for the web one, which knows nothing of the domain's config file (its ADO.NET providers, a client's endpoints).
        /// The Firebird client touches it on opening a connection once System.Web is loaded, which Mono's WCF does: so
        /// whether a test saw its config depended on what ran before it. Here it runs at the domain's start and the
        /// domain's own configuration is put back; a domain that opens Firebird connections and uses WCF calls this.
        /// </summary>
        public static void KeepConfiguration()
        {
            const BindingFlags Static = BindingFlags.Static | BindingFlags.NonPublic;
            object manager = typeof(ConfigurationManager).GetField("configSystem", Static).GetValue(null);
            object settings = typeof(ConfigurationSettings).GetField("config", Static).GetValue(null);
            RuntimeHelpers.RunClassConstructor(Type.GetType("System.Web.HttpRuntime, System.Web, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", true).TypeHandle);
            typeof(ConfigurationManager).GetMethod("ChangeConfigurationSystem", Static).Invoke(null, new[] { manager });
            typeof(ConfigurationSettings).GetMethod("ChangeConfigurationSystem", Static).Invoke(null, new[] { settings });
        }

        /// <summary>Each domain has its own pools and timer: a domain that opens Firebird connections calls this too.</summary>
        public static void StopPoolCleanup()
        {
            var manager = typeof(FbConnection).Assembly.GetType("FirebirdSql.Data.FirebirdClient.FbConnectionPoolManager");
            var instance = manager.GetProperty("Instance", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).GetValue(null);
            var timer = (Timer)manager.GetField("_cleanupTimer", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(instance);
            timer.Change(Timeout.Infinite, Timeout.Infinite);
        }
    }
}
