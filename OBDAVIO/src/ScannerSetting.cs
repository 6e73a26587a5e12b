/*
 * Data holder for the automation scan path. It carries the device id, colour mode, dots per inch
 * and the scan width and height that Scanner multiplies into pixel extents. Defaults are 200 DPI
 * and 8.5 by 12 with an unknown intent; the copy constructor copies all five fields.
 */
namespace OBDAVIO
{
    //SETTING DATA OBJECT
    public class ScannerSetting
    {
        public string DEVICEID;
        public int COLOR_MODE;
        public int DPI;
        public double SCAN_WIDTH;
        public double SCAN_HEIGTH;

        public ScannerSetting()
        {
            DEVICEID = "";
            COLOR_MODE = (int) WIA.WiaImageIntent.UnknownIntent;
            DPI = 200;
            SCAN_WIDTH = 8.5;
            SCAN_HEIGTH = 12;
        }

        public ScannerSetting(ScannerSetting scannerSetting)
        {
            DEVICEID = scannerSetting.DEVICEID;
            COLOR_MODE = scannerSetting.COLOR_MODE;
            DPI = scannerSetting.DPI;
            SCAN_WIDTH = scannerSetting.SCAN_WIDTH;
            SCAN_HEIGTH = scannerSetting.SCAN_HEIGTH;
        }

        /// <summary>
        /// Shared file name, in application data, for the images from both scan paths.
        /// </summary>
        public static string ScanImageFile = "Pic.bmp";
    }
}
