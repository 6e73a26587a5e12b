/*
 * Loads scan review comments for one user. SelectAll gives a fresh ScanReviewCommentDAC only the
 * UserId and returns its DataSet.
 */
using Model;
using System.Data;
using DataAccess;

namespace Facade
{
    public class ScanReviewComment : ScanReviewCommentInfo
    {
        public ScanReviewComment()
        { }

        /// <summary>
        /// This copy constructor takes a ScanReviewComment, not the base info type.
        /// </summary>
        public ScanReviewComment(Facade.ScanReviewComment info)
        {
            Clone(info);
        }

        public DataSet SelectAll()
        {
            var scanreviewcomment = new ScanReviewCommentDAC();
            scanreviewcomment.UserId = UserId;
            return scanreviewcomment.SelectAll();
        }
    }
}
