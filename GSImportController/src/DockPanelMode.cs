/*
 * Values start at 1, so default(DockPanelMode), which is zero, names no member.
 */
namespace GSImportController.Model
{
	public enum DockPanelMode
	{
		DP2 = 1,
		DP3 = 2
	}
}
