/*
 * Two palettes; Modern is zero and therefore the default value.
 */
namespace GSImportController.Model
{
	public enum ChartPalette
	{
		Modern,
		Old
	}
}
