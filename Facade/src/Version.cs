/*
 * Facade over VersionDAC that builds a DAC from this object's fields for each method. Insert,
 * update and delete report true only for a positive affected-row count, and both reads return
 * DataSets instead of filling the object.
 */
using System;
using DataAccess;
using Model;
using System.Data;

namespace Facade
{
    public class Version : VersionInfo
    {
        public Version()
        {
        }

        public Version(VersionInfo info)
        {
            this.Clone(info);
        }

        public bool Add()
        {
            VersionDAC dao = new VersionDAC(this);
            if (dao.InsertOne() > 0)
                return true;
            else
                return false;
        }

        public bool Modify()
        {
            VersionDAC dao = new VersionDAC(this);
            if (dao.UpdateOne() > 0)
                return true;
            else
                return false;
        }

        public bool Remove()
        {
            VersionDAC dao = new VersionDAC(this);
            if (dao.DeleteOne() > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Load does not change this object; callers read the returned DataSet.
        /// </summary>
        public DataSet Load()
        {
            VersionDAC dao = new VersionDAC(this);
            return dao.SelectOne();
        }

        public DataSet LoadAll()
        {
            VersionDAC dao = new VersionDAC(this);
            return dao.SelectAll();
        }
    }
}
