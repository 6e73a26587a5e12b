/*
 * Thin facade over FlatbedImageDAC: every call builds a DAC from this object's fields. Inserts
 * return the DAC's string result, updates and deletes turn an affected-row count above zero into
 * true, and reads return DataSets rather than filling the object.
 */
using DataAccess;
using Model;
using System.Data;

namespace Facade
{
    public class FlatbedImage : FlatbedImageInfo
    {
        public FlatbedImage()
        {
        }

        public FlatbedImage(FlatbedImageInfo info)
        {
            this.Clone(info);
        }

        public string Add()
        {
            FlatbedImageDAC dao = new FlatbedImageDAC(this);
            return dao.InsertOne();
        }

        public bool Modify()
        {
            FlatbedImageDAC dao = new FlatbedImageDAC(this);
            if (dao.UpdateOne() > 0)
                return true;
            else
                return false;
        }

        public bool Remove()
        {
            FlatbedImageDAC dao = new FlatbedImageDAC(this);
            if (dao.DeleteOne() > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Unlike Flatbed.Load, this returns the DataSet and leaves this object's fields unchanged.
        /// </summary>
        public DataSet Load()
        {
            FlatbedImageDAC dao = new FlatbedImageDAC(this);
            return dao.SelectOne();
        }

        public DataSet LoadAll()
        {
            FlatbedImageDAC dao = new FlatbedImageDAC(this);
            return dao.SelectAll();
        }
    }
}
