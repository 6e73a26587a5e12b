using System;

namespace Model
{
    /// <summary>
    /// Review comments on scans, read per user.
    /// </summary>
    [Serializable()]
    public class ScanReviewCommentInfo
    {
        public ScanReviewCommentInfo() { }

        public ScanReviewCommentInfo(ScanReviewCommentInfo info)
        {
            Clone(info);
        }

        /// <summary>
        /// Copies by reflection, so any property added to this class is included without changes
        /// here.
        /// </summary>
        public void Clone(ScanReviewCommentInfo info)
        {
            foreach (System.Reflection.PropertyInfo pi in GetType().GetProperties())
            {
                pi.SetValue(this, pi.GetValue(info, null), null);
            }
        }

        public string UserId { get; set; }
    }
}
