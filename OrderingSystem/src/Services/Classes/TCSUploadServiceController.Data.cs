using OrderingSystem.Models;
using System;
using System.Linq;

namespace OrderingSystem.Services.Classes
{
    /// <summary>Reads the flatbed and gait rows of a scan into the upload contracts.</summary>
    public partial class TCSUploadServiceController
    {
        /// <summary>
        /// The flatbed row of the scan and its two images (left image as red, right as green);
        /// each out value stays null when its row is missing.
        /// </summary>
        public void GetFlatbedData(Guid scanId, out OrderingSystemProxy.FlatbedInfo flatbed, out OrderingSystemProxy.FlatbedImageInfo redFlatbedImage,
            out OrderingSystemProxy.FlatbedImageInfo greenFlatbedImage, OrderingSystemEntities ctx)
        {
            // The ID columns are strings, so the Guid is compared in its default hyphenated text
            // form.
            string scanIdd = scanId.ToString();
            flatbed = null; redFlatbedImage = null; greenFlatbedImage = null;

            // When a scan has several flatbed rows, ordering by LEFTIMAGEID makes the choice
            // repeatable: the row with the lowest left image ID wins.
            var f = ctx.FLATBEDs.Where(x => x.SCANID == scanIdd).OrderBy(x => x.LEFTIMAGEID).FirstOrDefault();
            if (f == null)
                return;

            flatbed = new OrderingSystemProxy.FlatbedInfo()
            {
                ScanId = scanId,
                CreatedDate = f.CREATEDDATE,
                DeletionCode = f.DELETIONCODE,
                DetectedAusSize = f.DETECTEDAUSSIZE,
                DetectedEuroSize = f.DETECTEDEUROSIZE,
                DetectedFootWidthType = f.DETECTEDFOOTWIDTHTYPE,
                DetectedUKSize = f.DETECTEDUKSIZE,
                DetectedUSSize = f.DETECTEDUSSIZE,
                DoctorId = ToGuid(f.DOCTORID),
                LastLandMarksModifiedDate = f.LASTLANDMARKSMODIFIEDDATE,
                LeftCallus = f.LEFTCALLUS,
                LeftImageId = ToGuid(f.LEFTIMAGEID),
                LeftLandMarks = f.LEFTLANDMARKS,
                LeftModifiedLandMarks = f.LEFTMODIFIEDLANDMARKS,
                LeftPain = f.LEFTPAIN,
                PatientId = ToGuid(f.PATIENTID),
                RightCallus = f.RIGHTCALLUS,
                RightImageId = ToGuid(f.RIGHTIMAGEID),
                RightLandMarks = f.RIGHTLANDMARKS,
                RightModifiedLandMarks = f.RIGHTMODIFIEDLANDMARKS,
                RightPain = f.RIGHTPAIN,
                TDate = f.TDATE
            };
            // Each image is looked up separately, so either image may be null even when flatbed is
            // set.
            redFlatbedImage = GetFlatbedImageInfo(f.LEFTIMAGEID, ctx);
            greenFlatbedImage = GetFlatbedImageInfo(f.RIGHTIMAGEID, ctx);
        }

        private static OrderingSystemProxy.FlatbedImageInfo GetFlatbedImageInfo(string imageId, OrderingSystemEntities ctx)
        {
            // A null ID skips the query, but an empty ID is still queried. Guid.Parse throws if
            // the stored ID is not a GUID.
            var image = imageId == null ? null : ctx.FLATBEDIMAGEs.FirstOrDefault(i => i.ID == imageId);
            if (image == null)
                return null;

            return new OrderingSystemProxy.FlatbedImageInfo()
            {
                Id = Guid.Parse(image.ID),
                CreatedDate = image.CREATEDDATE,
                Direction = image.DIRECTION,
                Image = image.IMAGE,
                TDate = image.TDATE
            };
        }

        /// <summary>
        /// Null or empty becomes null; any other text that is not a GUID throws FormatException.
        /// </summary>
        private static Guid? ToGuid(string id) => string.IsNullOrEmpty(id) ? (Guid?)null : Guid.Parse(id);

        /// <summary>The left, right, postural and static detail rows of the scan's gait row (null where missing).</summary>
        private void GetGaitScanDetailInfo(Guid scanId, out OrderingSystemProxy.GaitScanDetailInfo left, out OrderingSystemProxy.GaitScanDetailInfo right,
            out OrderingSystemProxy.GaitScanDetailInfo postural, out OrderingSystemProxy.GaitScanDetailInfo stat, OrderingSystemEntities ctx)
        {
            string scanIdd = scanId.ToString();
            // When no gait row exists, gait is null and the null-conditional reads pass null IDs,
            // so all four outputs become null without further queries.
            var gait = ctx.GAITSCANs.FirstOrDefault(s => s.SCANID == scanIdd);

            left = GetGaitScanDetailInfo(FindGaitScanDetail(gait?.LEFT, ctx));
            right = GetGaitScanDetailInfo(FindGaitScanDetail(gait?.RIGHT, ctx));
            postural = GetGaitScanDetailInfo(FindGaitScanDetail(gait?.POSTURAL, ctx));
            stat = GetGaitScanDetailInfo(FindGaitScanDetail(gait?.STATIC, ctx));
        }

        private static GAITSCANDETAIL FindGaitScanDetail(string id, OrderingSystemEntities ctx)
        {
            // A null or empty ID returns null without querying.
            return string.IsNullOrEmpty(id) ? null : ctx.GAITSCANDETAILs.FirstOrDefault(d => d.ID == id);
        }
    }
}
