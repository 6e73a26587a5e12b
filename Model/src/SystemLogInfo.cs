using System;

namespace Model
{
    /// <summary>
    /// One entry of the application log (table LOG).
    /// </summary>
    [Serializable()]
    public class SystemLogInfo
    {
        public SystemLogInfo() { }

        public SystemLogInfo(SystemLogInfo info)
        {
            Clone(info);
        }

        /// <summary>
        /// Copies every public property by reflection, shallowly; a null info throws.
        /// </summary>
        public void Clone(SystemLogInfo info)
        {
            foreach (System.Reflection.PropertyInfo pi in GetType().GetProperties())
            {
                pi.SetValue(this, pi.GetValue(info, null), null);
            }
        }

        /// <summary>
        /// Kept as text, so sorting or comparing follows string order unless it is parsed first.
        /// </summary>
        public string LogDate { get; set; }
        public string Level { get; set; }
        public string Message { get; set; }
        public string ExceptionDetails { get; set; }
    }
}
