namespace Mivoza.Pdf.Pcl
{
	/// <summary>
	/// Empty marker interfaces. They declare no members, so implementing one adds nothing.
	/// </summary>
	internal interface DatabaseConverter
	{
	}

	internal interface RegistryOptions
	{
	}

	internal interface DockingPaneManager
	{
	}
}
