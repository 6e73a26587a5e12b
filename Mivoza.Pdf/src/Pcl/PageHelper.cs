namespace Mivoza.Pdf.Pcl
{
	/// <summary>
	/// Size parameters of one symbol: the full dimensions, the data-region grid, and the data and
	/// error codeword counts.
	/// </summary>
	internal class PageHelper
	{
		private int symbolRows;
		private int symbolColumns;
		private int horizontalRegions;
		private int verticalRegions;
		private int dataCodewords;
		private int errorCodewords;
		private int interleavedBlocks;
		private int blockErrorCodewords;
		internal PageHelper(int symbolRows, int symbolColumns, int horizontalRegions, int verticalRegions, int dataCodewords, int errorCodewords, int interleavedBlocks, int blockErrorCodewords)
		{
			this.symbolRows = symbolRows;
			this.symbolColumns = symbolColumns;
			this.horizontalRegions = horizontalRegions;
			this.verticalRegions = verticalRegions;
			this.dataCodewords = dataCodewords;
			this.errorCodewords = errorCodewords;
			this.interleavedBlocks = interleavedBlocks;
			this.blockErrorCodewords = blockErrorCodewords;
		}
		internal int ProcessProject
		{
			get
			{
				return this.symbolRows;
			}
		}
		internal int CloneReference
		{
			get
			{
				return this.symbolColumns;
			}
		}
		internal int EnableXmlFile
		{
			get
			{
				// Data-region height: the rows left after removing 2 finder/timing rows per
				// region, divided by the number of regions. For 24 rows with 1 region this gives
				// 22.
				return (this.symbolRows - 2 * this.verticalRegions) / this.verticalRegions;
			}
		}
		internal int BuildEditor
		{
			get
			{
				return (this.symbolColumns - 2 * this.horizontalRegions) / this.horizontalRegions;
			}
		}
		internal int RebuildToolbox
		{
			get
			{
				return this.horizontalRegions;
			}
		}
		internal int GeneratePartition
		{
			get
			{
				return this.verticalRegions;
			}
		}
		internal int ShowFile
		{
			get
			{
				// The total data-area height without the finder patterns, which is the matrix size
				// used for codeword placement.
				return this.EnableXmlFile * this.verticalRegions;
			}
		}
		internal int DeploySymbol
		{
			get
			{
				return this.BuildEditor * this.horizontalRegions;
			}
		}
		internal int NavigateTextFile
		{
			get
			{
				return this.dataCodewords;
			}
		}
		internal int ConnectVector
		{
			get
			{
				return this.errorCodewords;
			}
		}
		internal int TestActivity
		{
			get
			{
				return this.interleavedBlocks;
			}
		}
		internal int CleanPath
		{
			get
			{
				return this.blockErrorCodewords;
			}
		}
	}
}
