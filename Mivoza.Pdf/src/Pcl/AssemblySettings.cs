/*
 * Interface of mostly int-valued members: methods taking one to three int arguments and read-only
 * int properties. A few members pass DatabaseConverter or return DockingPaneManager. Implementers
 * must supply every member, and Pciture extends this interface.
 */
namespace Mivoza.Pdf.Pcl
{
	internal interface AssemblySettings
	{
		int SortProcess(int rootCaption);

		int BatchBuildPath(int rootCaption);

		int ClearBookmark
		{
			get;
		}

		int RegisterOutline(int rootCaption);

		int DisposeBuilder(int rootCaption);

		int ClosePackage(int rootCaption);

		int AddResource(int rootCaption);

		int SortControl
		{
			get;
		}

		int ResolvePciture(int rootCaption, int generatorHeader, int keywordsMap);

		int ViewStore(int rootCaption, int generatorHeader, int keywordsMap);

		int QuoteControl(int rootCaption, int generatorHeader);

		int ListPartition(int rootCaption, int generatorHeader);

		void GenerateDevice(int rootCaption, int generatorHeader);

		void FreeComponent();

		DatabaseConverter DetachTextFile(DatabaseConverter rootCaption);

		int AttachGroup
		{
			get;
		}

		int ClearAssistant(int rootCaption, int generatorHeader);

		int ExtractClient(int rootCaption, int generatorHeader);

		int DisposeBitmap(int rootCaption);

		int SearchDockingPane(int rootCaption);

		int AllocateMenu
		{
			get;
		}

		/// <summary>
		/// UnregisterMemory is overloaded by parameter: this form takes and returns
		/// DatabaseConverter, and the next takes nothing and returns an int.
		/// </summary>
		DatabaseConverter UnregisterMemory(DatabaseConverter rootCaption);

		int UnregisterMemory();

		/// <summary>
		/// Pciture redeclares this same signature, so one public implementing method satisfies
		/// both.
		/// </summary>
		DockingPaneManager EnableDomain(int rootCaption, int generatorHeader);

		int SelectEmulator
		{
			get;
		}

		int CopyFile
		{
			get;
		}
	}
}
