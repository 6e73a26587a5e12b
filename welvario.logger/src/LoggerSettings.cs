/*
 * Carries the connection string and appender choice that LoggerAsync.Init uses to reconfigure
 * log4net.
 */
namespace welvario.logger
{
    public class LoggerSettings
    {
        public string ConnectionString { get; set; }

        public AppenderType ActiveAppenderType { get; set; }

      

    }
    public enum AppenderType
    {
        AdoNet, RollingFile
    }
}
