/*
 * Marker attribute that carries no data and can only be applied to properties; it is hidden from
 * editor member lists.
 */
using System;
using System.ComponentModel;

namespace Xceed.Chart.Server
{
    [AttributeUsage(AttributeTargets.Property)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class BinarySerializationPropertyAttribute : System.Attribute
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        public BinarySerializationPropertyAttribute()
        {
        }
    }
}
