namespace Mivoza.Pdf.Pcl
{
	/// <summary>
	/// Size parameters of one symbol: the full dimensions, the data-region grid, and the data and
	/// error codeword counts.
	/// </summary>
	internal class DataMatrixSymbolAttributes
	{
		private int symbolRows;
		private int symbolColumns;
		private int horizontalRegions;
		private int verticalRegions;
		private int dataCodewords;
		private int errorCodewords;
		private int interleavedBlocks;
		private int blockErrorCodewords;
		internal DataMatrixSymbolAttributes(int symbolRows, int symbolColumns, int horizontalRegions, int verticalRegions, int dataCodewords, int errorCodewords, int interleavedBlocks, int blockErrorCodewords)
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
		internal int SymbolRows
		{
			get
			{
				return this.symbolRows;
			}
		}
		internal int SymbolColumns
		{
			get
			{
				return this.symbolColumns;
			}
		}
		internal int DataRegionRows
		{
			get
			{
				// Data-region height: the rows left after removing 2 finder/timing rows per
				// region, divided by the number of regions. For 24 rows with 1 region this gives
				// 22.
				return (this.symbolRows - 2 * this.verticalRegions) / this.verticalRegions;
			}
		}
		internal int DataRegionColumns
		{
			get
			{
				return (this.symbolColumns - 2 * this.horizontalRegions) / this.horizontalRegions;
			}
		}
		internal int HorizontalRegions
		{
			get
			{
				return this.horizontalRegions;
			}
		}
		internal int VerticalRegions
		{
			get
			{
				return this.verticalRegions;
			}
		}
		internal int MappingRows
		{
			get
			{
				// The total data-area height without the finder patterns, which is the matrix size
				// used for codeword placement.
				return this.DataRegionRows * this.verticalRegions;
			}
		}
		internal int MappingColumns
		{
			get
			{
				return this.DataRegionColumns * this.horizontalRegions;
			}
		}
		internal int DataCodewords
		{
			get
			{
				return this.dataCodewords;
			}
		}
		internal int ErrorCodewords
		{
			get
			{
				return this.errorCodewords;
			}
		}
		internal int InterleavedBlocks
		{
			get
			{
				return this.interleavedBlocks;
			}
		}
		internal int BlockErrorCodewords
		{
			get
			{
				return this.blockErrorCodewords;
			}
		}
	}
}
