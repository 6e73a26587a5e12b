/*
 * Facade over OrderLegacyDAC that offers insert, delete and reads but no update. Each method
 * builds a DAC from the current fields. Add and Remove succeed when at least one row is affected,
 * and Load brings a matched record back through Clone.
 */
using DataAccess;
using Model;
using System.Data;

namespace Facade
{
    public class OrderLegacy : OrderLegacyInfo
    {
        public OrderLegacy()
        {
        }

        public OrderLegacy(OrderLegacyInfo info)
        {
            this.Clone(info);
        }

        public bool Add()
        {
            OrderLegacyDAC dao = new OrderLegacyDAC(this);
            if (dao.InsertOne() > 0)
                return true;
            else
                return false;
        }

        public bool Remove()
        {
            OrderLegacyDAC dao = new OrderLegacyDAC(this);
            if (dao.DeleteOne() > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// A miss returns false and leaves the fields untouched.
        /// </summary>
        public bool Load()
        {
            OrderLegacyDAC dao = new OrderLegacyDAC(this);
            if (dao.SelectOne())
            {
                this.Clone(dao);
                return true;
            }
            else
                return false;
        }

        public DataSet LoadAll()
        {
            OrderLegacyDAC dao = new OrderLegacyDAC(this);
            return dao.SelectAll();
        }

        public DataSet LoadAllByPatient()
        {
            OrderLegacyDAC dao = new OrderLegacyDAC(this);
            return dao.SelectAllByPatient();
        }
    }
}
