/*
 * Event data carrying one untyped Flag value, which receivers must cast.
 */
using System;

namespace OrderingSystem.Globals
{
    public class GerericArgs : EventArgs
    {
        public object Flag
        {
            get;
            set;
        }
    }
}
