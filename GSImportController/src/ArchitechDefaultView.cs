/*
 * Default views; the leading underscores are needed because C# identifiers cannot begin with a
 * digit.
 */
namespace GSImportController.Model
{
	public enum ArchitechDefaultView
	{
		Actual,
		_2DTopgraphical,
		_3DTopgraphical,
		_3DPointCloud
	}
}
