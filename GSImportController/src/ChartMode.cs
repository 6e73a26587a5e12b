/*
 * Four chart modes; MeshSurface is zero and so the default.
 */
namespace GSImportController.Model
{
	public enum ChartMode
	{
		MeshSurface,
		PlaybackMeshSurface,
		MaxPressuresTime,
		MELRORELPressuresTime
	}
}
