/*
 * Modes are numbered from zero (Default) to 19 (Overlay), so inserting a member renumbers every
 * later one.
 */
namespace GSImportController.Model
{
	public enum ActionMode
	{
		Default,
		RealTime,
		MaxOfMax,
		ZoneSyle1,
		ZoneSyle2,
		Frames,
		Extreme,
		Zone1,
		Zone2,
		Zone3,
		Zone4,
		Zone5,
		Zone6,
		Zone7,
		Zone8,
		Zone9,
		Zone10,
		Zone1_3,
		RealSize,
		Overlay
	}
}
