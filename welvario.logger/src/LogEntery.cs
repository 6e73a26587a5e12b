/*
 * Holds one queued log request: its severity, message text and optional exception, with the
 * message defaulting to empty and the exception to null.
 */
using System;
namespace welvario.logger
{
    public class LogEntery
    {
        public enum LogType { IsInfo, IsError, IsDebug, IsFatal, IsWarn };

        public LogEntery.LogType Logtype { get; set; }
        public Exception Exception { get; set; }
        public string Message { get; set; }

        public LogEntery(LogEntery.LogType type, string message = "", Exception ex = null)
        {
            this.Logtype = type;
            this.Message = message;
            this.Exception = ex;
        }
    }
}
