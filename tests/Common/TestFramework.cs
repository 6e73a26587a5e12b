using System.Reflection;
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
            StopPoolCleanup();
            // For the same slow thread injection: the service stand-ins that the tests host answer from pool
            // threads, and a call must not wait a minute for one while other work holds the pool.
            ThreadPool.SetMinThreads(64, 64);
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
