/*
 * Fetches the review comments tied to the inherited UserId by running spScanReviewCommentSelectAll
 * through HelperDAC and returning its DataSet.
 */
using System;
using System.Data;
using FirebirdSql.Data.FirebirdClient;
using welvario.logger;
using Model;

namespace DataAccess
{
    public class ScanReviewCommentDAC : Model.ScanReviewCommentInfo
    {
        public ScanReviewCommentDAC()
        {

        }
        public ScanReviewCommentDAC(ScanReviewCommentInfo info)
            : base(info)
        {
        }

        public DataSet SelectAll()
        {
            FbParameter[] myparams = { new FbParameter("@UserIdd", FbDbType.Char, 50) };

            // Guid.Parse throws before any database call when UserId is null or not a GUID.
            myparams[0].Value = Guid.Parse(UserId);
            return HelperDAC.ExecSPWithParameters("spScanReviewCommentSelectAll", myparams,true);
        }
    }
}
