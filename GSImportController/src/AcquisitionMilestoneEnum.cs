/*
 * Acquisition stages in order, with Undefined as zero and so the default.
 */
namespace GSImportController.Model
{
	public enum AcquisitionMilestoneEnum
	{
		Undefined,
		Idle,
		Started,
		InProgress,
		Comleted,
		Playback,
		ProcessingResults
	}
}
