/*
 * Stores, deletes and reads sets of scan images in a Firebird database through stored procedures.
 * The values come from the inherited ScanImageInfo properties. Each method that sends parameters
 * uses ScanId as its key and passes an FbParameter array to HelperDAC, which runs the procedure.
 */
using Model;
using FirebirdSql.Data.FirebirdClient;
using welvario.logger;
using System.Data;

namespace DataAccess
{
    public class ScanImageDAC : ScanImageInfo
    {
        public ScanImageDAC()
        {
        }

        public ScanImageDAC(ScanImageInfo info)
            : base(info)
        {
        }

        /// <summary>
        /// Sends one row made up of the scan id and nineteen binary images. The images are left and
        /// right versions of nine image kinds, plus one static image.
        /// </summary>
        public int InsertOne()
        {
            FbParameter[] parameters = new FbParameter[]{
            new FbParameter("@SCANID",FbDbType.VarChar,50),
            new FbParameter("@LEFTACTUALIMAGE",FbDbType.Binary),
            new FbParameter("@RIGHTACTUALIMAGE",FbDbType.Binary),
            new FbParameter("@LEFTIMAGE",FbDbType.Binary),
            new FbParameter("@RIGHTIMAGE",FbDbType.Binary),
            new FbParameter("@LEFTIMAGEWGL",FbDbType.Binary),
            new FbParameter("@RIGHTIMAGEWGL",FbDbType.Binary),
            new FbParameter("@LEFTIMAGEWPC",FbDbType.Binary),
            new FbParameter("@RIGHTIMAGEWPC",FbDbType.Binary),
            new FbParameter("@LEFTACTUALIMAGEWPC",FbDbType.Binary),
            new FbParameter("@RIGHTACTUALIMAGEWPC",FbDbType.Binary),
            new FbParameter("@LEFTZONEIMAGE",FbDbType.Binary),
            new FbParameter("@RIGHTZONEIMAGE",FbDbType.Binary),
            new FbParameter("@LEFTCHARTIMAGE",FbDbType.Binary),
            new FbParameter("@RIGHTCHARTIMAGE",FbDbType.Binary),
                new FbParameter("@LEFTIMAGEWGA",FbDbType.Binary),
            new FbParameter("@RIGHTIMAGEWGA",FbDbType.Binary),
             new FbParameter("@LEFTIMAGEALL",FbDbType.Binary),
            new FbParameter("@RIGHTIMAGEALL",FbDbType.Binary),
             new FbParameter("@STATICIMAGE",FbDbType.Binary)
            
        };

            // Values are set by array index, so this list must stay in the same order as the
            // declarations above. Adding an image means updating both lists together.
            parameters[0].Value = ScanId;
            parameters[1].Value = LeftActualImage;
            parameters[2].Value = RightActualImage;
            parameters[3].Value = LeftImage;
            parameters[4].Value = RightImage;
            parameters[5].Value = LeftImageWGL;
            parameters[6].Value = RightImageWGL;
            parameters[7].Value = LeftImageWPC;
            parameters[8].Value = RightImageWPC;
            parameters[9].Value = LeftActualImageWPC;
            parameters[10].Value = RightActualImageWPC;
            parameters[11].Value = LeftZoneImage;
            parameters[12].Value = RightZoneImage;
            parameters[13].Value = LeftChartImage;
            parameters[14].Value = RightChartImage;
            parameters[15].Value = LeftImageWGA;
            parameters[16].Value = RightImageWGA;
            parameters[17].Value = LeftImageAll;
            parameters[18].Value = RightImageAll;
            parameters[19].Value = StaticImage;
            return HelperDAC.ExecSPNonQueryWithParameters("spScanImageInsertOne", parameters, true);
        }

        public int UpdateOne()
        {
            return 0;
        }

        /// <summary>
        /// Removes the images stored for ScanId and returns whatever HelperDAC reports for the
        /// non-query.
        /// </summary>
        public int DeleteOne()
        {
            FbParameter[] parameter = new FbParameter[]{
            new FbParameter("@ScanIdd",FbDbType.VarChar,50)
        };

            parameter[0].Value = ScanId;

            return HelperDAC.ExecSPNonQueryWithParameters("spScanImageDeleteOne", parameter, true);
        }

        /// <summary>
        /// Returns the DataSet that HelperDAC produces for the stored images matching ScanId.
        /// </summary>
        public DataSet SelectOne()
        {
            FbParameter[] parameters = new FbParameter[]{
            new FbParameter("@ScanIdd",FbDbType.VarChar,50)
        };

            parameters[0].Value = ScanId;

            return HelperDAC.ExecSPWithParameters("spScanImageSelectOne", parameters, true);
        }

        public DataSet SelectAll()
        {
            // Passing null sends no parameters to the select-all procedure.
            return HelperDAC.ExecSPWithParameters("spScanImageSelectAll", null, true);
        }

        /// <summary>
        /// Uses the same ScanId lookup as SelectOne but calls its own procedure,
        /// spSelectLeftRightImagesByScanId.
        /// </summary>
        public DataSet SelectLeft_RightImagesByScanId()
        {
            FbParameter[] parameters = new FbParameter[]{
            new FbParameter("@ScanIdd",FbDbType.VarChar,50)
        };

            parameters[0].Value = ScanId;

            return HelperDAC.ExecSPWithParameters("spSelectLeftRightImagesByScanId", parameters, true);
        }
    }
}
