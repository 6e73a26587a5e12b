/*
 * Four acquisition types; USB20Converted is zero, so it is the default value.
 */
namespace GSImportController.Model
{
	public enum AcquisitionType
	{
		USB20Converted,
		USB11Converted,
		USB20NotConverted,
		USB11NotConverted
	}
}
