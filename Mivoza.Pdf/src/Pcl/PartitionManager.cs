/*
 * Interface of mostly int-valued members: read-only int properties plus methods taking one or two
 * ints. A few members pass DatabaseConverter or RegistryOptions through.
 */
namespace Mivoza.Pdf.Pcl
{
	internal interface PartitionManager
	{
		int FindNetwork(int rootCaption);

		int ViewStub(int rootCaption);

		int CopyCondition
		{
			get;
		}

		int ExitGroup
		{
			get;
		}

		int UpdateTreeNode
		{
			get;
		}

		int ConnectMenuItem
		{
			get;
		}

		int ExtractActivator
		{
			get;
		}

		int ReplacePane(int rootCaption, int generatorHeader);

		int SavePane
		{
			get;
		}

		int UncheckAssembly
		{
			get;
		}

		int SplitFunction(int rootCaption, int generatorHeader);

		int NavigateComponent(int rootCaption);

		int ReplaceView(int rootCaption);
		
		int IncreaseClient
		{
			get;
		}

		int RegisterPage
		{
			get;
		}
		
		int GenerateActivator
		{
			get;
		}

		int DetachDirectory
		{
			get;
		}

		int EditIcon(int rootCaption);
		
		void ShowTreeNode(int rootCaption, int generatorHeader);
		
		int ToggleWindow
		{
			get;
		}

		void Disable();

		DatabaseConverter DeployReference(DatabaseConverter rootCaption);

		int BuildStream(int rootCaption);

		int ShowPane(int rootCaption);

		/// <summary>
		/// ConnectDomain is overloaded: this form takes and returns DatabaseConverter, and the next
		/// takes nothing and returns an int.
		/// </summary>
		DatabaseConverter ConnectDomain(DatabaseConverter rootCaption);

		int ConnectDomain();

		int TestSelection(int rootCaption);

		/// <summary>
		/// LoadToolbox and OrderBuilder share one signature; each takes a RegistryOptions and an
		/// int and returns RegistryOptions.
		/// </summary>
		RegistryOptions LoadToolbox(RegistryOptions rootCaption, int generatorHeader);

		RegistryOptions OrderBuilder(RegistryOptions rootCaption, int generatorHeader);
	}
}
