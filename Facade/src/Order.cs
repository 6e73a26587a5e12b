/*
 * Gives OrderInfo persistence by creating a new OrderDAC from itself on each call. Most write
 * methods reduce the DAC's integer result to a bool that is true only above zero; Add returns the
 * DAC's string result instead. Load copies the DAC back into this object only when SelectOne
 * succeeds. The LoadAll variants return DataSets without changing this object's fields.
 */
using Model;
using DataAccess;
using System.Data;

namespace Facade
{
    public class Order : OrderInfo
    {
        public Order() { }
        public Order(OrderInfo info)
        {
            Clone(info);
        }

        /// <summary>
        /// Unlike the other writes, the insert result is passed through as a string and not reduced
        /// to a flag.
        /// </summary>
        public string Add()
        {
            OrderDAC orderinfo = new OrderDAC(this);
            return orderinfo.InsertOne();
        }
        public bool Modify()
        {
            OrderDAC orderinfo = new OrderDAC(this);
            int value = orderinfo.UpdateOne();
            if (value > 0) { return true; }
            else { return false; }
        }
        public bool Remove()
        {
            OrderDAC orderinfo = new OrderDAC(this);
            int value = orderinfo.DeleteOne();
            if (value > 0) { return true; }
            else { return false; }
        }
        /// <summary>
        /// When the select fails, false is returned and the current field values stay as they were.
        /// </summary>
        public bool Load()
        {
            OrderDAC orderinfo = new OrderDAC(this);
            if (orderinfo.SelectOne())
            {
                Clone(orderinfo);
                return true;
            }
            else
            { return false; }
        }
        public DataSet LoadAll()
        {
            OrderDAC orderinfo = new OrderDAC(this);
            return orderinfo.SelectAll();
        }

        public bool AddDetail()
        {
            OrderDAC orderinfo = new OrderDAC(this);
            int value = orderinfo.DetailInsertOne();
            if (value > 0) 
            { return true; }
            else 
            { return false; }
        }

        public bool ModifyDetail()
        {
            OrderDAC orderinfo = new OrderDAC(this);
            int value = orderinfo.DetailUpdateOne();
            if (value > 0)
            { return true; }
            else
            { return false; }
        }

        /// <summary>
        /// This pair mirrors AddDetail and ModifyDetail but calls the DAC's separate AddMod insert
        /// and update, with the same rule that only results above zero count as success.
        /// </summary>
        public bool AddDetailAddMod()
        {
            OrderDAC orderinfo = new OrderDAC(this);
            int value = orderinfo.DetailAddModInsertOne();
            if (value > 0)
            { return true; }
            else
            { return false; }
        }

        public bool ModifyDetailAddMod()
        {
            OrderDAC orderinfo = new OrderDAC(this);
            int value = orderinfo.DetailAddModUpdateOne();
            if (value > 0)
            { return true; }
            else
            { return false; }
        }

        public DataSet LoadAllByPatient()
        {
            OrderDAC orderinfo = new OrderDAC(this);
            return orderinfo.SelectAllByPatient();
        }

        public DataSet LoadAllAssociatedScans()
        {
            OrderDAC orderinfo = new OrderDAC(this);
            return orderinfo.SelectAllAssociatedScans();
        }
    }
}
