/*
 * Holds one log entry: a non-nullable int ID and DATE, plus the thread, level, logger, message and
 * exception as strings.
 */
using System;

namespace obdavio.entity.products
{
    public class LOG
    {
        public int ID { get; set; }
        public DateTime DATE { get; set; }
        public string THREAD { get; set; }
        public string LEVEL { get; set; }
        public string LOGGER { get; set; }
        public string MESSAGE { get; set; }
        public string EXCEPTION { get; set; }
    }
}
