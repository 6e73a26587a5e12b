/*
 * Either Undefined, which is zero and the default, or Compare.
 */
namespace GSImportController.Model
{
	public enum CompareMode
	{
		Undefined,
		Compare
	}
}
