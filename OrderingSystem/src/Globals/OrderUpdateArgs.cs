/*
 * Event data that identifies an update by optional scan, patient and order ids, plus an ORDER
 * object; any of the four may be null.
 */
using OrderingSystem.Models;
using System;

namespace OrderingSystem.Globals
{
    public class OrderUpdateArgs : EventArgs
    {
        public Guid? ScanId
        {
            get;
            set;
        }

        public Guid? PatientId
        {
            get;
            set;
        }

        public Guid? OrderId
        {
            get;
            set;
        }

        public ORDER Order
        {
            get;
            set;
        }
    }
}
