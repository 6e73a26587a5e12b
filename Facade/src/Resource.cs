/*
 * Holds a resource record, including binary data and two thumbnails, and moves it through
 * ResourceDAC, building a new DAC per call as the other facades do. StringToResourceInfo fills the
 * object from one semicolon-delimited text line and decodes the base64 payloads. It returns false
 * when the line marks a delete or cannot be parsed.
 */
using System;
using DataAccess;
using Model;
using System.Data;

namespace Facade
{
    [Serializable()]
    public class Resource : ResourceInfo
    {
        public Resource()
        {
        }

        public Resource(ResourceInfo info)
        {
            this.Clone(info);
        }

        /// <summary>
        /// Drops the references to the three byte arrays so they can be collected even while this
        /// object stays reachable; all other fields stay set.
        /// </summary>
        public void Dispose()
        {
            this.Data = null;
            this.Thumbnail = null;
            this.ThumbnailRollOver = null;
        }

        public bool Add()
        {
            ResourceDAC dao = new ResourceDAC(this);
            if (dao.InsertOne() > 0)
                return true;
            else
                return false;
        }

        public bool Modify()
        {
            ResourceDAC dao = new ResourceDAC(this);
            if (dao.UpdateOne() > 0)
                return true;
            else
                return false;
        }

        public bool Remove()
        {
            ResourceDAC dao = new ResourceDAC(this);
            if (dao.DeleteOne() > 0)
                return true;
            else
                return false;
        }

        public bool Load()
        {
            ResourceDAC dao = new ResourceDAC(this);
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
            ResourceDAC dao = new ResourceDAC(this);
            return dao.SelectAll();
        }

        /// <summary>
        /// Needs at least 16 fields, and a shorter line throws IndexOutOfRangeException, which the
        /// outer catch turns into false. The fields run in this order: id, resource name, resource
        /// size, length, name, category, image name, scanner, size, data, thumbnail, rollover
        /// thumbnail, type, created on, visibility, action.
        /// </summary>
        public bool StringToResourceInfo(string str)
        {
            try
            {
                string[] t;
                t = System.Text.RegularExpressions.Regex.Split(str, ";");
                this.ResourceId = t[0];
                this.Action = t[15].ToUpper().Trim();
                // An action of D, in any case and with spaces trimmed, stops here with false after
                // only ResourceId and Action are set.
                if (this.Action == "D")
                    return false;
                this.ResourceName = t[1];
                this.ResourceSize = t[2];
                this.Length = t[3];
                this.Name = t[4];
                this.ResourceCategory = t[5];
                this.ImageName = t[6];
                this.Scanner = t[7];
                this.Type = t[12];
                if (string.IsNullOrEmpty(t[8]))
                    this.Size = 0;
                else
                    this.Size = Convert.ToInt32(t[8]);
                if (string.IsNullOrEmpty(t[9]))
                    this.Data = null;
                else
                {
                    // A bad data payload only leaves Data null. A bad thumbnail payload below
                    // reaches the outer catch instead and returns false, keeping the fields set so
                    // far.
                    try
                    {
                        this.Data = Helper.ConvertFromBase64String(t[9]);
                    }
                    catch
                    {
                        this.Data = null;
                    }
                }
                if (string.IsNullOrEmpty(t[10]))
                    this.Thumbnail = null;
                else
                    this.Thumbnail = Convert.FromBase64String(t[10]);
                if (string.IsNullOrEmpty(t[11]))
                    this.ThumbnailRollOver = null;
                else
                    this.ThumbnailRollOver = Convert.FromBase64String(t[11]);
                // An empty date falls back to a fixed default; a non-empty one is parsed with the
                // current culture.
                if (string.IsNullOrEmpty(t[13]))
                    this.CreatedOn = new System.DateTime(2000,1,1);
                else
                    this.CreatedOn = Convert.ToDateTime(t[13]);
                // Convert.ToBoolean accepts True or False text in any case; any other text throws
                // and makes the method return false.
                if (string.IsNullOrEmpty(t[14]))
                    this.TCSVisible = false;
                else
                    this.TCSVisible = Convert.ToBoolean(t[14]);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
