/*
 * Three directions: Left is zero, Right is one and Static is two.
 */
namespace GSImportController.Model
{
	public enum DirectionMode
	{
		Left,
		Right,
		Static
	}
}
