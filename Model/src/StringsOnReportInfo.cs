using System;

namespace Model
{
    /// <summary>
    /// Strings printed on reports; the list is read as a whole.
    /// </summary>
    [Serializable()]
    public class StringsOnReportInfo
    {
        public StringsOnReportInfo() { }

        public StringsOnReportInfo(StringsOnReportInfo info)
        {
            Clone(info);
        }

        public void Clone(StringsOnReportInfo info)
        {
            foreach (System.Reflection.PropertyInfo pi in GetType().GetProperties())
            {
                pi.SetValue(this, pi.GetValue(info, null), null);
            }
        }

    }
}
