/*
 * Drop actions; None is zero and therefore the default value.
 */
namespace GSImportController.Model
{
	public enum DropAction
	{
		None,
		OpenScan,
		CompareScan
	}
}
