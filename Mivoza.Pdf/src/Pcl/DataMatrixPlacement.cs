namespace Mivoza.Pdf.Pcl
{
	/// <summary>
	/// Places codeword bits in the symbol matrix. Each cell holds 10*codeword+bit, with bit 1..8,
	/// and 0 means the cell is still empty.
	/// </summary>
	internal class DataMatrixPlacement
	{
		private int rows;
		private int columns;
		private int[] placement;
		internal DataMatrixPlacement()
		{
		}
		/// <summary>
		/// Negative coordinates wrap to the opposite edge, with the row or column shift needed for
		/// the wrap.
		/// </summary>
		private void PlaceModule(int row, int column, int codeword, int bit)
		{
			if (row < 0)
			{
				row += this.rows;
				column += 4 - (this.rows + 4) % 8;
			}
			if (column < 0)
			{
				column += this.columns;
				row += 4 - (this.columns + 4) % 8;
			}
			this.placement[row * this.columns + column] = 10 * codeword + bit;
		}
		/// <summary>
		/// Standard 8-module shape with its lower-right corner at (row, column).
		/// </summary>
		private void PlaceUtah(int row, int column, int codeword)
		{
			this.PlaceModule(row - 2, column - 2, codeword, 1);
			this.PlaceModule(row - 2, column - 1, codeword, 2);
			this.PlaceModule(row - 1, column - 2, codeword, 3);
			this.PlaceModule(row - 1, column - 1, codeword, 4);
			this.PlaceModule(row - 1, column, codeword, 5);
			this.PlaceModule(row, column - 2, codeword, 6);
			this.PlaceModule(row, column - 1, codeword, 7);
			this.PlaceModule(row, column, codeword, 8);
		}
		private void PlaceCorner1(int codeword)
		{
			this.PlaceModule(this.rows - 1, 0, codeword, 1);
			this.PlaceModule(this.rows - 1, 1, codeword, 2);
			this.PlaceModule(this.rows - 1, 2, codeword, 3);
			this.PlaceModule(0, this.columns - 2, codeword, 4);
			this.PlaceModule(0, this.columns - 1, codeword, 5);
			this.PlaceModule(1, this.columns - 1, codeword, 6);
			this.PlaceModule(2, this.columns - 1, codeword, 7);
			this.PlaceModule(3, this.columns - 1, codeword, 8);
		}
		private void PlaceCorner2(int codeword)
		{
			this.PlaceModule(this.rows - 3, 0, codeword, 1);
			this.PlaceModule(this.rows - 2, 0, codeword, 2);
			this.PlaceModule(this.rows - 1, 0, codeword, 3);
			this.PlaceModule(0, this.columns - 4, codeword, 4);
			this.PlaceModule(0, this.columns - 3, codeword, 5);
			this.PlaceModule(0, this.columns - 2, codeword, 6);
			this.PlaceModule(0, this.columns - 1, codeword, 7);
			this.PlaceModule(1, this.columns - 1, codeword, 8);
		}
		private void PlaceCorner3(int codeword)
		{
			this.PlaceModule(this.rows - 3, 0, codeword, 1);
			this.PlaceModule(this.rows - 2, 0, codeword, 2);
			this.PlaceModule(this.rows - 1, 0, codeword, 3);
			this.PlaceModule(0, this.columns - 2, codeword, 4);
			this.PlaceModule(0, this.columns - 1, codeword, 5);
			this.PlaceModule(1, this.columns - 1, codeword, 6);
			this.PlaceModule(2, this.columns - 1, codeword, 7);
			this.PlaceModule(3, this.columns - 1, codeword, 8);
		}
		private void PlaceCorner4(int codeword)
		{
			this.PlaceModule(this.rows - 1, 0, codeword, 1);
			this.PlaceModule(this.rows - 1, this.columns - 1, codeword, 2);
			this.PlaceModule(0, this.columns - 3, codeword, 3);
			this.PlaceModule(0, this.columns - 2, codeword, 4);
			this.PlaceModule(0, this.columns - 1, codeword, 5);
			this.PlaceModule(1, this.columns - 3, codeword, 6);
			this.PlaceModule(1, this.columns - 2, codeword, 7);
			this.PlaceModule(1, this.columns - 1, codeword, 8);
		}
		internal int[] GetPlacement(int rows, int columns)
		{
			this.rows = rows;
			this.columns = columns;
			this.placement = new int[rows * columns];
			int row = 0;
			for (row = 0; row < rows; row++)
			{
				for (int j = 0; j < columns; j++)
				{
					this.placement[row * columns + j] = 0;
				}
			}
			// Diagonal zig-zag placement, starting at row 4, column 0. The corner patterns are
			// inserted when the scan reaches their trigger positions, depending on the matrix size
			// modulo 8.
			int codeword = 1;
			row = 4;
			int column = 0;
			do
			{
				if (row == rows && column == 0)
				{
					this.PlaceCorner1(codeword++);
				}
				if (row == rows - 2 && column == 0 && columns % 4 != 0)
				{
					this.PlaceCorner2(codeword++);
				}
				if (row == rows - 2 && column == 0 && columns % 8 == 4)
				{
					this.PlaceCorner3(codeword++);
				}
				if (row == rows + 4 && column == 2 && columns % 8 == 0)
				{
					this.PlaceCorner4(codeword++);
				}
				do
				{
					if (row < rows && column >= 0 && this.placement[row * columns + column] == 0)
					{
						this.PlaceUtah(row, column, codeword++);
					}
					row -= 2;
					column += 2;
				}
				while (row >= 0 && column < columns);
				row++;
				column += 3;
				do
				{
					if (row >= 0 && column < columns && this.placement[row * columns + column] == 0)
					{
						this.PlaceUtah(row, column, codeword++);
					}
					row += 2;
					column -= 2;
				}
				while (row < rows && column >= 0);
				row += 3;
				column++;
			}
			while (row < rows || column < columns);
			// If the lower-right cell is still empty, it and one more cell are set to 1 as fixed
			// filler modules.
			if (this.placement[rows * columns - 1] == 0)
			{
				this.placement[rows * columns - 1] = 1;
				this.placement[rows * columns - columns - 2] = 1;
			}
			return this.placement;
		}
	}
}
