/*
 * Event data carrying a scan id, an optional short type id, a full name and an optional creation
 * date.
 */
using System;
namespace OrderingSystem.Globals
{
    public class ExamFindingArgs : EventArgs
    {
		/// <summary>
		/// ScanID
		/// </summary>
		public Guid ScanId
		{
			get;
			set;
		}

		public Int16? ScanTypeId
		{
			get;
			set;
		}

		public string FullName
		{
			get;
			set;
		}

		public DateTime? CreateDate
		{
			get;
			set;
		}
    }
}
