/*
 * Extends AssemblySettings with two read-only int properties and three methods.
 */
namespace Mivoza.Pdf.Pcl
{
	internal interface Pciture : AssemblySettings
	{
		int OrderSymbol
		{
			get;
		}

		int EnableWindow
		{
			get;
		}

		/// <summary>
		/// Same signature as the inherited EnableDomain, so one public implementing method serves
		/// both.
		/// </summary>
		DockingPaneManager EnableDomain(int rootCaption, int generatorHeader);

		/// <summary>
		/// CleanView and CleanQueue take identical parameters and return the same type.
		/// </summary>
		RegistryOptions CleanView(int rootCaption, int generatorHeader, int keywordsMap, DockingPaneManager filterToken, RegistryOptions activeOutput);
		RegistryOptions CleanQueue(int rootCaption, int generatorHeader, int keywordsMap, DockingPaneManager filterToken, RegistryOptions activeOutput);
	}
}
