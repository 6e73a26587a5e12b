/*
 * ResourceInfo holds one resource's column values and its connection string as plain properties.
 * Resource and ResourceDAC both derive from it and pass their state between each other through
 * Clone. Clone copies by reflection, so every public property declared here or in a subclass is
 * carried across without listing it by hand.
 */
using System;
using System.Reflection;
namespace TCSInstaller
{
    [Serializable]
    public class ResourceInfo
    {
        private bool _TCSVisible;
        private int _Size;


        private string _ResourceId;
        private string _ResourceSize;
        private string _ResourceCategory;
        private string _Scanner;
        private string _ImageName;
        private string _Length;
        private string _ResourceName;
        private string _Name;
        private string _Type;


        /// <summary>
        /// Kept on the record itself so a DAC built by copying the record can reach the database
        /// without further setup.
        /// </summary>
        private string _ConnectionString;
        private byte[] _Data;
        private byte[] _Thumbnail;
        private byte[] _ThumbnailRollOver;
        private DateTime _CreatedOn;

        public ResourceInfo() { }

        public ResourceInfo(ResourceInfo info)
        { Clone(info); }

        /// <summary>
        /// Reads every public property of this object's runtime type from info and assigns it here,
        /// so info must expose each of those properties. The byte arrays are assigned by reference,
        /// so both objects afterwards share the same arrays.
        /// </summary>
        public void Clone(ResourceInfo info)
        {
            foreach (PropertyInfo t in this.GetType().GetProperties())
                t.SetValue(this, t.GetValue(info, null), null);
        }

        /// <summary>
        /// Drops the three byte arrays, the fields that can hold large data, then forces a
        /// collection. The other fields are left untouched.
        /// </summary>
        public void Dispose()
        {
            _Data = null;
            _Thumbnail = null;
            _ThumbnailRollOver = null;
            GC.Collect();
        }



        public string ConnectionString
        {
            get { return this._ConnectionString; }
            set { this._ConnectionString = value; }
        }

        public string ResourceId
        {
            get { return this._ResourceId; }
            set { this._ResourceId = value; }
        }

        public string Name
        {
            get { return this._Name; }
            set { this._Name = value; }
        }

        public byte[] Data
        {
            get { return this._Data; }
            set { this._Data = value; }
        }

        public byte[] Thumbnail
        {
            get { return this._Thumbnail; }
            set { this._Thumbnail = value; }
        }

        public byte[] ThumbnailRollOver
        {
            get { return this._ThumbnailRollOver; }
            set { this._ThumbnailRollOver = value; }
        }

        public string Type
        {
            get { return this._Type; }
            set { this._Type = value; }
        }

        public int Size
        {
            get { return this._Size; }
            set { this._Size = value; }
        }

        public DateTime CreatedOn
        {
            get { return this._CreatedOn; }
            set { this._CreatedOn = value; }
        }

        public string ResourceName
        {
            get { return this._ResourceName; }
            set { this._ResourceName = value; }
        }
        public string ResourceSize
        {
            get { return this._ResourceSize; }
            set { this._ResourceSize = value; }
        }
        public string Length
        {
            get { return this._Length; }
            set { this._Length = value; }
        }

        public string ResourceCategory
        {
            get { return this._ResourceCategory; }
            set { this._ResourceCategory = value; }
        }

        public string ImageName
        {
            get { return this._ImageName; }
            set { this._ImageName = value; }
        }
        public string Scanner
        {
            get { return this._Scanner; }
            set { this._Scanner = value; }
        }

        public bool TCSVisible
        {
            get { return this._TCSVisible; }
            set { this._TCSVisible = value; }
        }
    }
}
