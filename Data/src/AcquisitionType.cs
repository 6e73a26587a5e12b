/*
 * Names the acquisition kinds, USB20 or USB11, converted or not, plus SixtyFour, numbered 0 to 4.
 */
namespace Data
{
    public enum AcquisitionType
    {
        USB20Converted,
        USB11Converted,
        USB20NotConverted,        
        USB11NotConverted,
        // Members TCS uses.
        SixtyFour,
    }
}
