/*
 * Scan types; Undefined is zero and therefore the default value.
 */
namespace GSImportController.Model
{
	public enum ActiveScanType
	{
		Undefined,
		GaitScan,
		Flatbed,
		Laser3D,
		Connect,
		Medico,
		Chad
	}
}
