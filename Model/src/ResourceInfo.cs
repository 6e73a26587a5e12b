/*
 * Holds one stored resource as a serializable record: its raw bytes, two thumbnail byte arrays and
 * descriptive text, with plain properties over private fields. The copy constructor and Clone copy
 * a resource through reflection over the public properties, and the byte arrays are shared by the
 * copy, not duplicated.
 */
using System;

namespace Model
{
    [Serializable()]
    public class ResourceInfo
    {

        #region Variables

        private string _ResourceId;
        private string _Name;
        /// <summary>
        /// Data, Thumbnail and ThumbnailRollOver start as null; their properties hand out and
        /// accept the array reference itself.
        /// </summary>
        private byte[] _Data;
        private byte[] _Thumbnail;
		private byte[] _ThumbnailRollOver;
        private string _Type;
        /// <summary>
        /// Size is an int while ResourceSize and Length are separate strings; none of these is
        /// derived from the others or from the length of Data.
        /// </summary>
        private int _Size;
        private DateTime _CreatedOn;
        private string _ResourceName;
        private string _ResourceSize;
        private string _Length;
        private string _ResourceCategory;
        private string _ImageName;
        private string _Scanner;
        /// <summary>
        /// This field backs the TCSVisible property; Clone copies it by that property name, while
        /// serialization records it by this field name.
        /// </summary>
        private bool _OBDAVIOVisible;
        private string _Action;
        #endregion

        #region Interface functions

        public ResourceInfo() { }

        public ResourceInfo(ResourceInfo info)
        {
            Clone(info);
        }

        /// <summary>
        /// Assigns each public property of this object from info. For the arrays only the reference
        /// is assigned, so writing into Data or a thumbnail of either object is visible in the
        /// other.
        /// </summary>
        public void Clone(ResourceInfo info)
        {
            foreach (System.Reflection.PropertyInfo pi in GetType().GetProperties())
            {
                pi.SetValue(this, pi.GetValue(info, null), null);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Getting/Setting ResourceId
        /// </summary>
        public string ResourceId
        {
            get { return _ResourceId; }
            set { _ResourceId = value; }
        }

        /// <summary>
        /// Getting/Setting Name
        /// </summary>
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        /// <summary>
        /// Getting/Setting Data
        /// </summary>
        public byte[] Data
        {
            // Returns the stored array itself, so a caller that changes its elements changes this
            // resource's data.
            get { return (_Data); }
            set { _Data = value; }
        }

        /// <summary>
        /// Getting/Setting Thumbnail
        /// </summary>
        public byte[] Thumbnail
        {
            get { return _Thumbnail; }
            set { _Thumbnail = value; }
        }

		/// <summary>
		/// Getting/Setting ThumbnailRollOver
		/// </summary>
		public byte[] ThumbnailRollOver
		{
			get { return _ThumbnailRollOver; }
			set { _ThumbnailRollOver = value; }
		}

        /// <summary>
        /// Getting/Setting Type
        /// </summary>
        public string Type
        {
            get { return _Type; }
            set { _Type = value; }
        }

        /// <summary>
        /// Getting/Setting Size
        /// </summary>
        public int Size
        {
            get { return _Size; }
            set { _Size = value; }
        }

        /// <summary>
        /// Getting/Setting CreatedOn
        /// </summary>
        public DateTime CreatedOn
        {
            get { return _CreatedOn; }
            set { _CreatedOn = value; }
        }

        /// <summary>
        /// Getting/Setting ResourceName
        /// </summary>
        public string ResourceName
        {
            get { return _ResourceName; }
            set { _ResourceName = value; }
        }

        public string ResourceSize
        {
            get { return _ResourceSize; }
            set { _ResourceSize = value; }
        }

        public string Length
        {
            get { return _Length; }
            set { _Length = value; }
        }

        public string ResourceCategory
        {
            get { return _ResourceCategory; }
            set { _ResourceCategory = value; }
        }

        public string ImageName
        {
            get { return _ImageName; }
            set { _ImageName =value; }
        }

        public string Scanner
        {
            get { return _Scanner; }
            set { _Scanner = value; }
        }

        public bool TCSVisible
        {
            get { return _OBDAVIOVisible; }
            set { _OBDAVIOVisible = value; }
        }

		public string Action
		{
			get { return _Action; }
			set	{ _Action = value; }
		}
		
        #endregion
    }
}
