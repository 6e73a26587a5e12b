/*
 * Lazily builds one process-wide wrapper around a log4net logger named after the Logger type,
 * thread-safe through Lazy's default mode, and writes each message at Info level.
 */
using log4net;
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace BelleRo
{
    public sealed class Logger
    {
        private readonly ILog Log;
        private static readonly Lazy<Logger> lazy = new Lazy<Logger>(() => new Logger());
        public static Logger Applog => lazy.Value;
        private Logger()
        {
            Log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        }
        
        public void Write(string info)
        {
            Log.Info(info);
        }
    }
}
