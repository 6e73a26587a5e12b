using System;

namespace Model
{
    /// <summary>
    /// Resource categories; the list is read as a whole.
    /// </summary>
    [Serializable()]
    public class ResourceCategoryInfo
    {
        public ResourceCategoryInfo() { }

        public ResourceCategoryInfo(ResourceCategoryInfo info)
        {
            Clone(info);
        }

        public void Clone(ResourceCategoryInfo info)
        {
            foreach (System.Reflection.PropertyInfo pi in GetType().GetProperties())
            {
                pi.SetValue(this, pi.GetValue(info, null), null);
            }
        }

    }
}
