/*
 * Account states; Undefined is value zero and therefore the default.
 */
namespace GSImportController.Model
{
	public enum AccountStatus
	{
		Undefined,
		Enabled,
		Disabled
	}
}
