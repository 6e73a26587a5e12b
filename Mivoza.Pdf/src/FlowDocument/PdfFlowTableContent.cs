/*
 * Lays out and draws a table of cells as flow content that can continue across pages. ResetLayout
 * copies the user rows into a working list and seeds the row heights. It also builds a byte
 * occupancy map and span tokens for cells that span rows or columns. Layout then fits rows into
 * the given height, starting after the previous page's last row, and splits a row or the spans cut
 * by the break when needed; Draw paints the rows Layout chose. Split and GetContentHeight both
 * reset and rerun Layout, which discards pagination progress. A second table that shares the same
 * columns holds the header rows and is laid out and drawn above the body on each page.
 */
using System;
using System.Collections.Generic;
using Mivoza.Pdf.Core.Exceptions;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.FlowDocument
{
	/// <summary>
	/// Represents flow content in the form of a table.
	/// </summary>
	public class PdfFlowTableContent : PdfFlowContent
	{
		#region Private Fields

		/// <summary>
		/// The same array is shared with the header table and with both halves made by Split.
		/// </summary>
		private PdfFlowTableColumn[] _columns;

		/// <summary>
		/// The user's body rows; layout works on _layoutRows instead.
		/// </summary>
		private PdfFlowTableRowCollection _rows;

		/// <summary>
		/// Working row list rebuilt by ResetLayout. Row splitting inserts and replaces entries
		/// here, so the indexes in _rowHeights, _cellStore and the span tokens all refer to this
		/// list.
		/// </summary>
		private PdfFlowTableRowCollection _layoutRows;
		/// <summary>
		/// Absolute widths recomputed by UpdateColumnWidths on each Layout call.
		/// </summary>
		private double[] _columnWidths;

		/// <summary>
		/// One height per entry of _layoutRows, kept parallel to it by InsertRowHeight.
		/// </summary>
		private double[] _rowHeights;

		/// <summary>
		/// Occupancy map with one byte per column for each layout row, kept parallel to _layoutRows
		/// by DuplicateCellStoreRow.
		/// </summary>
		private List<byte[]> _cellStore;

		/// <summary>
		/// Span tokens keyed by the cell that starts the span.
		/// </summary>
		private Dictionary<PdfFlowTableCell, ProcessToken> _cellProcessingStore;

		/// <summary>
		/// Holds the header rows; it is null when this instance is itself a header table.
		/// </summary>
		private PdfFlowTableContent _headerRowsTable;

		private double _minRowHeight;

		private PdfFlowTableCell _defaultCell;

		private PdfPen _borderPen;

		/// <summary>
		/// Set to 0 by ResetLayout and incremented by each Layout call, so a nonzero value marks a
		/// continuation page.
		/// </summary>
		private int _headerRowMaxIndex;

		/// <summary>
		/// First and last layout row placed by the latest Layout call; Draw paints exactly this
		/// range.
		/// </summary>
		private int _firstRowIndex;

		private int _lastRowIndex;

		#endregion

		#region Public Constructors

		/// <summary>
		/// Initializes a new instance of the PdfFlowTableContent class.
		/// </summary>
		protected PdfFlowTableContent()
		{
			_rows = new PdfFlowTableRowCollection(this);
			_cellProcessingStore = new Dictionary<PdfFlowTableCell, ProcessToken>();
			// The default cell is a string cell with inner margins built from 1, so CreateCell
			// builds string cells until DefaultCell is replaced.
			_defaultCell = new PdfFlowTableStringCell();
			_defaultCell.InnerMargins = new PdfFlowContentMargins(1);
		}

		/// <summary>
		/// Initializes a new instance of the PdfFlowTableContent class.
		/// </summary>
		/// <param name="columnCount">A number of columns. This value is used to create columns collection with specified number of columns.</param>
		public PdfFlowTableContent(int columnCount)
			: this()
		{
			if (columnCount <= 0)
			{
				throw new ArgumentOutOfRangeException("columnCount");
			}
			_columns = new PdfFlowTableColumn[columnCount];
			for (int i = 0; i < columnCount; i++)
			{
				_columns[i] = new PdfFlowTableColumn();
				// Each column starts with an equal percentage of the table width. With 4 columns
				// each gets 25, which UpdateColumnWidths turns into a quarter of the table width.
				_columns[i].Width = 100d / columnCount;
				_columns[i].WidthIsRelativeToTable = true;
			}
			_columnWidths = new double[columnCount];
			// The header table receives the same column array, so header and body share their
			// column definitions.
			_headerRowsTable = new PdfFlowTableContent(_columns, true);
		}

		/// <summary>
		/// Initializes a new instance of the PdfFlowTableContent class by using the specified column collection.
		/// </summary>
		/// <param name="columns">A collection of table columns.</param>
		public PdfFlowTableContent(PdfFlowTableColumn[] columns)
			: this(columns, false)
		{

		}

		/// <summary>
		/// Passing isHeaderTable as true stops the header table from creating a header table of its
		/// own, which would otherwise recurse without end.
		/// </summary>
		private PdfFlowTableContent(PdfFlowTableColumn[] columns, bool isHeaderTable)
			: this()
		{
			if (columns == null)
			{
				throw new ArgumentNullException("columns");
			}
			if (columns.Length <= 0)
			{
				throw new ArgumentOutOfRangeException("columns.Length");
			}
			// Every column slot must be set; a null slot is reported with its index in the
			// parameter name.
			for (int i = 0; i < columns.Length; i++)
			{
				if (columns[i] == null)
				{
					throw new ArgumentNullException("columns[" + i + "]");
				}
			}
			_columns = columns;
			_columnWidths = new double[columns.Length];
			if (!isHeaderTable)
			{
				_headerRowsTable = new PdfFlowTableContent(columns, true);
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets collection of the table columns.
		/// </summary>
		public PdfFlowTableColumn[] Columns
		{
			get
			{
				return _columns;
			}
			internal set
			{
				_columns = value;
			}
		}

		internal double[] ColumnWidths
		{
			get
			{
				return _columnWidths;
			}
		}

		/// <summary>
		/// Gets collection of the table header rows which will be rendered as a table header when the table spans multiple pages.
		/// </summary>
		public PdfFlowTableRowCollection HeaderRows
		{
			get
			{
				// Rows added here belong to the nested header table, not to Rows.
				return _headerRowsTable.Rows;
			}
		}

		/// <summary>
		/// Gets collection of the table rows (not including header rows).
		/// </summary>
		public PdfFlowTableRowCollection Rows
		{
			get
			{
				return _rows;
			}
		}

		/// <summary>
		/// Gets or sets minimal (default) row height.
		/// </summary>
		public double MinRowHeight
		{
			get
			{
				return _minRowHeight;
			}
			set
			{
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException("MinRowHeight");
				}
				_minRowHeight = value;
			}
		}

		/// <summary>
		/// Gets or sets the default cell of the table.
		/// </summary>
		public PdfFlowTableCell DefaultCell
		{
			get
			{
				return _defaultCell;
			}
			set
			{
				_defaultCell = value;
			}
		}

		/// <summary>
		/// Gets or sets border of the table.
		/// </summary>
		public PdfPen Border
		{
			get
			{
				return _borderPen;
			}
			set
			{
				_borderPen = value;
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Creates new cell by using DefaultCell and specified cell content.
		/// </summary>
		/// <param name="cellContent">A cell content used to create a new cell.</param>
		/// <returns>Created instance of the PdfFlowTableCell.</returns>
		public PdfFlowTableCell CreateCell(object cellContent)
		{
			// The new cell has the same type as DefaultCell: a string, image or form XObject cell.
			if (_defaultCell == null)
			{
				throw new NullReferenceException("A new cell cannot be created when DefaultCell is null.");
			}
			PdfFlowTableCell newCell = null;

			PdfFlowTableStringCell defaultStringCell = _defaultCell as PdfFlowTableStringCell;

			if (defaultStringCell != null)
			{
				PdfFlowTableStringCell stringCell = new PdfFlowTableStringCell();
				stringCell.Background = defaultStringCell.Background;
				stringCell.Color = defaultStringCell.Color;
				stringCell.Content = defaultStringCell.Content;
				stringCell.Font = defaultStringCell.Font;
				stringCell.HorizontalAlign = defaultStringCell.HorizontalAlign;
				stringCell.HorizontalAlignIsSet = defaultStringCell.HorizontalAlignIsSet;
				stringCell.VerticalAlign = defaultStringCell.VerticalAlign;
				stringCell.VerticalAlignIsSet = defaultStringCell.VerticalAlignIsSet;
				// The margins are copied into a new object, so changing the new cell's margins
				// leaves DefaultCell unchanged.
				stringCell.InnerMargins = new PdfFlowContentMargins(defaultStringCell.InnerMargins);
				stringCell.Multiline = defaultStringCell.Multiline;
				// A null cellContent keeps the default text; any other object is stored through
				// ToString, so the number 5 becomes "5".
				if (cellContent != null)
				{
					stringCell.Content = cellContent.ToString();
				}
				newCell = stringCell;
			}
			else
			{
				PdfFlowTableImageCell defaultImageCell = _defaultCell as PdfFlowTableImageCell;
				if (defaultImageCell != null)
				{
					PdfFlowTableImageCell imageCell = new PdfFlowTableImageCell(defaultImageCell);
					// Content that is not a PdfImage is ignored, and the copy keeps the default's
					// image.
					PdfImage image = cellContent as PdfImage;
					if (image != null)
					{
						imageCell.Content = image;
					}
					newCell = imageCell;
				}
				else
				{
					PdfFlowTableFormXObjectCell defaultFormXObjectCell = _defaultCell as PdfFlowTableFormXObjectCell;
					if (defaultFormXObjectCell != null)
					{
						PdfFlowTableFormXObjectCell formXObjectCell = new PdfFlowTableFormXObjectCell(defaultFormXObjectCell);
						PdfFormXObject formXObject = cellContent as PdfFormXObject;
						if (formXObject != null)
						{
							formXObjectCell.Content = formXObject;
						}
						newCell = formXObjectCell;
					}
				}
			}

			// A fresh borders object keeps edits to the new cell's borders away from DefaultCell.
			// The pens and dirty flags are copied as they are.
			if (_defaultCell.Borders != null)
			{
				newCell.Borders = new PdfFlowContentBorders();
				newCell.Borders.Top = _defaultCell.Borders.Top;
				newCell.Borders.IsTopDirty = _defaultCell.Borders.IsTopDirty;
				newCell.Borders.Bottom = _defaultCell.Borders.Bottom;
				newCell.Borders.IsBottomDirty = _defaultCell.Borders.IsBottomDirty;
				newCell.Borders.Left = _defaultCell.Borders.Left;
				newCell.Borders.IsLeftDirty = _defaultCell.Borders.IsLeftDirty;
				newCell.Borders.Right = _defaultCell.Borders.Right;
				newCell.Borders.IsRightDirty = _defaultCell.Borders.IsRightDirty;
			}

			return newCell;
		}
		#endregion

		#region Internal And Private Methods

		//Calculates heigth needed to draw all table content.
		public override double GetContentHeight(double width)
		{
			// The result is cached by width, so a repeated call with the same width returns the
			// stored height without running layout.
			if (widthForContentHeight != width)
			{
				widthForContentHeight = width;
				double contentHeight = 0;
				PdfVisualRectangle[] layout = new PdfVisualRectangle[] { new PdfVisualRectangle(), new PdfVisualRectangle(), new PdfVisualRectangle() };
				//reset table here
				ResetLayout();
				// A very large height lets every row fit at once, so layout[2] ends up as the full
				// outer height, bottom margins included.
				Layout(0, 0, width, 999999999, layout, ref contentHeight);
				this.contentHeight = layout[2].Height;
			}
			return this.contentHeight;
		}

		/// <summary>
		/// Lays out the table from its first row in the given box and returns the part that fits
		/// and the rest.
		/// </summary>
		internal override PdfFlowContent[] Split(double width, double height)
		{
			PdfFlowContent[] result = new PdfFlowContent[2];

			double contentHeight = 0;
			PdfVisualRectangle[] layout = new PdfVisualRectangle[] { new PdfVisualRectangle(), new PdfVisualRectangle(), new PdfVisualRectangle() };
			//reset table here
			ResetLayout();
			int state = Layout(0, 0, width, height, layout, ref contentHeight);
			// A state of -1 means not even the first row fits, so nothing stays on this page.
			if (state == -1)
			{
				result[0] = null;
				result[1] = this;
				return result;
			}
			if (state == 0)
			{

				// Both halves are new tables that share the column array and the DefaultCell
				// object. Header rows are cloned into each half, so the continuation repeats the
				// header.
				PdfFlowTableContent tableOne = new PdfFlowTableContent(_columns);
				tableOne.DefaultCell = _defaultCell;
				tableOne.Background = this.Background;
				tableOne.Border = _borderPen;
				if (_headerRowsTable != null)
				{
					for (int i = 0; i < _headerRowsTable.Rows.Count; i++)
					{
						tableOne.HeaderRows.Add(_headerRowsTable.Rows[i].Clone());
					}
				}

				// _layoutRows is read rather than Rows because a row cut by Layout appears there
				// as two rows, and the first of them ends at _lastRowIndex.
				for (int i = 0; i <= _lastRowIndex; i++)
				{
					tableOne.Rows.Add(_layoutRows[i].Clone());
				}


				PdfFlowTableContent tableTwo = new PdfFlowTableContent(_columns);
				tableTwo.DefaultCell = _defaultCell;
				tableTwo.Background = this.Background;
				tableTwo.Border = _borderPen;
				if (_headerRowsTable != null)
				{
					for (int i = 0; i < _headerRowsTable.Rows.Count; i++)
					{
						tableTwo.HeaderRows.Add(_headerRowsTable.Rows[i].Clone());
					}
				}
				for (int i = _lastRowIndex + 1; i < _layoutRows.Count; i++)
				{
					tableTwo.Rows.Add(_layoutRows[i].Clone());
				}
				result[0] = tableOne;
				result[1] = tableTwo;
			}
			else
			{
				// A state of 1 means all rows fit, so the table is kept whole.
				result[0] = this;
				result[1] = null;
			}

			return result;
		}

		internal override void ResetLayout()
		{
			// The header table takes this table's background and border pen before its own reset.
			if (_headerRowsTable != null && _headerRowsTable.Rows.Count > 0)
			{
				_headerRowsTable.Background = this.Background;
				_headerRowsTable.Border = _borderPen;
				_headerRowsTable.ResetLayout();
			}
			_headerRowMaxIndex = 0;
			_firstRowIndex = 0;
			_lastRowIndex = -1;

			// Row heights start at each row's MinHeight; UpdateRowHeights raises them to fit the
			// cell content.
			_rowHeights = new double[_rows.Count];
			for (int i = 0; i < _rowHeights.Length; i++)
			{
				_rowHeights[i] = _rows[i].MinHeight;
			}
			// The new list holds the same row objects, so inserting or replacing entries during
			// layout leaves the Rows list itself unchanged.
			_layoutRows = new PdfFlowTableRowCollection(this);
			for (int i = 0; i < _rows.Count; i++)
			{
				_layoutRows.Add(_rows[i]);
			}

			// This must come after the copy: BuildCellStore sizes the map from Rows and clears the
			// span tokens.
			BuildCellStore();
		}

		internal override int Layout(double offsetX, double offsetY, double availableWidth, double availableHeight, PdfVisualRectangle[] layout, ref double contentHeight)
		{
			// Places rows into availableHeight and fills three boxes: layout[0] covers the rows
			// inside the inner margins, layout[1] adds the inner margins and layout[2] adds the
			// outer margins. Returns -1 if nothing fits, 0 if rows remain for another call, and 1
			// once the last row is placed.
			double headerTableHeight = 0;
			double availableHeightLocal = availableHeight;
			if (_headerRowsTable != null && _headerRowsTable.Rows.Count > 0)
			{
				// The header is laid out into the same layout array first. Its outer height is
				// read before the body overwrites the array.
				_headerRowsTable.ResetLayout();
				// The header copies the body's margins with the bottom set to 0, so the body
				// follows directly below it; on later pages the top is set to 0 too.
				_headerRowsTable.OuterMargins = new PdfFlowContentMargins(OuterMargins);
				_headerRowsTable.OuterMargins.Bottom = 0;
				_headerRowsTable.InnerMargins = new PdfFlowContentMargins(InnerMargins);
				_headerRowsTable.InnerMargins.Bottom = 0;
				if (_headerRowMaxIndex > 0)
				{
					_headerRowsTable.OuterMargins.Top = 0;
					_headerRowsTable.InnerMargins.Top = 0;
				}
				_headerRowsTable.Layout(offsetX, offsetY, availableWidth, availableHeight, layout, ref contentHeight);
				availableHeightLocal -= layout[2].Height;
				headerTableHeight = layout[2].Height;
			}
			// Continues from the row after the one that ended the previous page. _lastRowIndex
			// starts at -1 after ResetLayout, so the first page starts at row 0.
			_firstRowIndex = _lastRowIndex + 1;
			// Example: an availableWidth of 500 with outer margins of 10 and inner margins of 5 on
			// each side leaves a table width of 470 for the columns.
			double outerMarginWidth = availableWidth - (OuterMargins.Left + OuterMargins.Right);
			double tableWidth = outerMarginWidth - (InnerMargins.Left + InnerMargins.Right);
			double tableContentwidth = UpdateColumnWidths(tableWidth);
			// Heights are measured against the widths just computed, so this call must follow
			// UpdateColumnWidths.
			UpdateRowHeights(availableHeightLocal);

			// Top margins count only on the first page of a table without header rows. Header rows
			// already carry the copied top margins in their height, and later pages use no top
			// margin.
			double tableHeight = OuterMargins.Top + InnerMargins.Top;
			if (_headerRowMaxIndex > 0 || (_headerRowsTable != null && _headerRowsTable.Rows.Count > 0))
			{
				tableHeight = 0;
			}
			int index = 0;
			double rh = 0;
			index = _firstRowIndex;
			for (; index < _layoutRows.Count; index++)
			{
				rh = _rowHeights[index];
				if ((tableHeight + rh) > availableHeightLocal)
				{
					// This throws only on a later page whose first row doesn't fit and can't
					// split. On the first page the same case falls through to the -1 return
					// instead.
					if (index == _firstRowIndex && !_layoutRows[index].CanSplit && _headerRowMaxIndex > 0)
					{
						throw new PdfInvalidFlowLayoutException("Table layout cannot be performed because a row cannot be fitted in the available space.");
					}
					bool freshInjected = false;
					double availableHeightForRow = availableHeightLocal - tableHeight;
					// A row is split only when the space left exceeds its MinHeight and row
					// splitting is enabled.
					if (availableHeightForRow > _layoutRows[index].MinHeight && _layoutRows[index].EnableRowSplit)
					{
						PdfFlowTableRow[] newRows = SplitRow(_layoutRows[index], availableHeightForRow);
						if (newRows[0] != null)
						{
							// The first part takes exactly the space left. Its map row is
							// duplicated, and a height of 0 is inserted for the rest, which
							// UpdateRowHeights measures on the next call. The index++ keeps the
							// first part on this page.
							_rowHeights[index] = availableHeightForRow;
							DuplicateCellStoreRow(index);
							InsertRowHeight(index + 1, 0);
							_layoutRows[index] = newRows[0];
							_layoutRows.Insert(index + 1, newRows[1]);
							tableHeight = availableHeightLocal;
							freshInjected = true;
							index++;
						}
					}
					// index - 1 is the last row on this page, and spans that cross it are cut in
					// two.
					SplitSpannedCells(index - 1, freshInjected);
					break;
				}
				tableHeight += rh;
			}
			// The header height is added only after the loop, so the fitting test compared body
			// rows alone against availableHeightLocal.
			tableHeight += headerTableHeight;
			// An index of 0 means not even the first row fit, and -1 tells Split to move the
			// whole table to the next page.
			if (index == 0)
			{
				return -1;
			}
			layout[0].Left = offsetX + OuterMargins.Left + InnerMargins.Left;
			layout[0].Top = offsetY;
			layout[0].Width = tableContentwidth;
			layout[0].Height = tableHeight;
			// On the first page the top margins sit above the boxes, so layout[0] moves down by
			// both margins and layout[1] by the outer one.
			if (_headerRowMaxIndex == 0)
			{
				layout[0].Top += OuterMargins.Top + InnerMargins.Top;
				layout[0].Height -= OuterMargins.Top + InnerMargins.Top;
			}

			layout[1].Left = offsetX + OuterMargins.Left;
			layout[1].Top = offsetY;
			layout[1].Width = tableContentwidth + InnerMargins.Left + InnerMargins.Right;
			layout[1].Height = tableHeight;
			if (_headerRowMaxIndex == 0)
			{
				layout[1].Top += OuterMargins.Top;
				layout[1].Height -= OuterMargins.Top;
			}

			layout[2].Left = offsetX;
			layout[2].Top = offsetY;
			// Example: a content width of 470 with inner margins of 5+5 and outer margins of 10+10
			// gives layout[1] a width of 480 and layout[2] a width of 500.
			layout[2].Width = tableContentwidth + InnerMargins.Left + InnerMargins.Right + OuterMargins.Left + OuterMargins.Right;
			layout[2].Height = tableHeight;

			contentHeight = tableHeight;
			_headerRowMaxIndex++;
			_lastRowIndex = index - 1;
			// Bottom margins are added only after the final row, and the heights are then clamped
			// so the boxes stay within the given height.
			if (index >= _layoutRows.Count)
			{
				layout[1].Height += InnerMargins.Bottom;
				if (layout[1].Height > availableHeight)
				{
					layout[1].Height = availableHeight;
				}
				layout[2].Height += InnerMargins.Bottom + OuterMargins.Bottom;
				if (layout[2].Height > availableHeight)
				{
					layout[2].Height = availableHeight;
				}
				contentHeight = layout[2].Height;
				return 1;
			}
			return 0;
		}

		internal override void Draw(PdfGraphics graphics, double offsetX, double offsetY, double availableWidth, double availableHeight, PdfVisualRectangle[] layout)
		{
			// The background fills layout[1], which lies inside the outer margins.
			if (Background != null)
			{
				graphics.DrawRectangle(Background,
									layout[1].Left,
									layout[1].Top,
									layout[1].Width,
									layout[1].Height);
			}
			double headerTableHeight = 0;
			if (_headerRowsTable != null && _headerRowsTable.Rows.Count > 0)
			{
				_headerRowsTable.Draw(graphics, offsetX, offsetY, availableWidth, availableHeight, layout);
				// The header's height without margins is measured again so the first body row is
				// drawn below the header.
				headerTableHeight = _headerRowsTable.RecalculateContentHeight(availableWidth);
				headerTableHeight = headerTableHeight - _headerRowsTable.OuterMargins.Top - _headerRowsTable.OuterMargins.Bottom -
									_headerRowsTable.InnerMargins.Top - _headerRowsTable.InnerMargins.Bottom;
			}
			PdfFlowTableCell cell = null;
			double yOffset = layout[0].Top + headerTableHeight;
			double rowHeight = 0;
			// Only the rows placed by the latest Layout call are drawn, so Draw must follow Layout
			// for the same page.
			for (int i = _firstRowIndex; i <= _lastRowIndex; i++)
			{
				double xOffset = layout[0].Left;
				rowHeight = _rowHeights[i];
				for (int j = 0; j < _columns.Length; j++)
				{
					// GetCell returns null at positions covered by a span other than its start, so
					// those positions are skipped.
					cell = GetCell(i, j);
					if (cell != null)
					{
						double cellWidth = _columnWidths[j];
						double cellHeight = rowHeight;
						if (_cellProcessingStore.ContainsKey(cell))
						{
							// A spanning cell is drawn with the width and height summed over its
							// span.
							ProcessToken ProcessToken = _cellProcessingStore[cell];
							cellWidth = ProcessToken.cellWidth;
							cellHeight = ProcessToken.cellHeight;
						}

						cell.Draw(graphics, j, xOffset, yOffset, cellWidth, cellHeight);
					}
					// The offset advances for every column, including skipped ones, so later cells
					// stay in their own columns.
					xOffset += _columnWidths[j];
				}
				yOffset += rowHeight;
			}
		}
		#endregion

		private void BuildCellStore()
		{
			// Rebuilds the map from Rows. Cells without a span leave their column at 0, and each
			// registered span marks its whole rectangle.
			_cellProcessingStore.Clear();
			_cellStore = new List<byte[]>();
			for (int i = 0; i < _rows.Count; i++)
			{
				_cellStore.Add(new byte[_columns.Length]);
			}

			PdfFlowTableRow row;
			PdfFlowTableCell cell;
			bool overlapping = false;
			for (int i = 0; i < _rows.Count; i++)
			{
				row = _rows[i];
				for (int j = 0; j < row.Cells.Count; j++)
				{
					cell = row.Cells[j];
					// Only cells that span more than one row or column are registered.
					if (cell.ColSpan > 1 || cell.RowSpan > 1)
					{
						int x1 = -1;
						int count = -1;
						// The cell's column is the j-th column of the row that is not already
						// covered by a span from above. Example: if column 0 is covered and j is
						// 1, columns 1 and 2 are counted as 0 and 1, so x1 is 2.
						for (int k = 0; k < _columns.Length; k++)
						{
							if (_cellStore[i][k] != 1)
							{
								count++;
								if (count == j)
								{
									x1 = k;
									break;
								}
							}
						}
						if (x1 >= 0)
						{
							// Spans are clipped at the table edges, and a span clipped down to one
							// row by one column is not registered.
							int endY = Math.Min(_rows.Count, i + (int)cell.RowSpan);
							int endX = Math.Min(_columns.Length, x1 + (int)cell.ColSpan);

							if (endY - i > 1 || endX - x1 > 1)
							{
								// A span is registered only when no column in its rectangle is
								// already marked.
								for (int k = i; k < endY && !overlapping; k++)
								{
									for (int l = x1; l < endX && !overlapping; l++)
									{
										overlapping = _cellStore[k][l] != 0;
									}
								}
								if (!overlapping)
								{
									for (int k = i; k < endY; k++)
									{
										for (int l = x1; l < endX; l++)
										{
											_cellStore[k][l] = 1;
										}
									}
									// Overwrites the cell's own 1 with 2: 0 is a free column, 1 is
									// a column covered by a span, 2 is the column where a span
									// starts. GetCell, GetCellIndex and MarkSpanStartCells all read
									// this map.
									_cellStore[i][x1] = 2; //register main span cell in occupation map here to prevent overlap;
									// The token records the clipped span rectangle in layout-row
									// indexes; UpdateRowHeights fills in its width and height.
									ProcessToken ProcessToken = new ProcessToken();
									ProcessToken.cell = cell;
									ProcessToken.startRowIndex = i;
									ProcessToken.startColumnIndex = x1;
									ProcessToken.rowCount = endY - i;
									ProcessToken.columnCount = endX - x1;
									_cellProcessingStore[cell] = ProcessToken;
								}
							}
						}

					}
				}
			}

		}

		private double UpdateColumnWidths(double tableWidth)
		{
			// Fixed columns take their Width as given, and relative columns take that percentage
			// of tableWidth. Any column whose Width is 0 then shares what is left equally.
			// Example: a tableWidth of 500 with a fixed 100 column, a relative 50 column and a
			// relative 0 column gives widths of 100, 250 and 150.
			double minWith = 0;
			double relWidth = 0;
			for (int i = 0; i < _columns.Length; i++)
			{
				if (!_columns[i].WidthIsRelativeToTable)
				{
					_columnWidths[i] = _columns[i].Width;
					minWith += _columnWidths[i];
				}
				if (_columns[i].Width == 0)
				{
					relWidth++;
				}
			}
			// The fixed widths alone may not exceed the table width.
			if (minWith > tableWidth)
			{
				throw new PdfInvalidFlowLayoutException("Table layout cannot be performed because the column widths are larger than table width.");
			}
			double tableContentWidth = minWith;
			for (int i = 0; i < _columns.Length; i++)
			{
				if (_columns[i].WidthIsRelativeToTable)
				{
					_columnWidths[i] = tableWidth * _columns[i].Width / 100;
					tableContentWidth += _columnWidths[i];
				}
			}

			//because of possible truncation of the '_columns[i].Width' it is ok to have sum of column widths slightly smaller than table widths
			if (tableContentWidth - tableWidth > 0.1)
			{
				throw new PdfInvalidFlowLayoutException("Table layout cannot be performed because the column widths are larger than table width.");
			}
			if (relWidth > 0)
			{
				double width = (tableWidth - tableContentWidth) / relWidth;
				for (int i = 0; i < _columns.Length; i++)
				{
					if (_columns[i].Width == 0)
					{
						_columnWidths[i] = width;
					}
				}
			}
			// Returns the sum of the fixed and percentage widths, 350 in the example. The
			// remainder shared by zero-width columns is not included.
			return tableContentWidth;
		}

		private void UpdateRowHeights(double tableHeight)
		{
			int i;
			int j;
			int k;
			int h;
			double rowHeight;
			double rowW;
			double cellWidth;
			ProcessToken ProcessToken = null;
			// Rows from the current page on restart from MinHeight, which drops heights from an
			// earlier pass.
			for (i = _firstRowIndex; i < _layoutRows.Count; i++)
			{
				_rowHeights[i] = _layoutRows[i].MinHeight;
			}
			for (i = _firstRowIndex; i < _layoutRows.Count; i++)
			{
				rowHeight = _rowHeights[i];
				rowW = 0;
				for (j = 0; j < _columns.Length; j++)
				{
					// GetCell returns a cell only at its starting column, so each cell is measured
					// once across all the columns it spans.
					PdfFlowTableCell cell = GetCell(i, j);

					if (cell != null)
					{
						cellWidth = 0;
						k = Math.Min(j + (int)cell.ColSpan, _columns.Length);
						for (h = j; h < k; h++)
						{
							cellWidth += _columnWidths[h];
						}
						rowW = cell.GetCellHeight(cellWidth);

						if (_cellProcessingStore.ContainsKey(cell))
						{
							// For a span, the token gets the summed width and the current heights
							// of its rows, raised to the measured height. A span over several rows
							// does not raise this row alone; the second pass below handles it.
							ProcessToken = _cellProcessingStore[cell];
							ProcessToken.cellWidth = cellWidth;
							ProcessToken.cellHeight = 0;
							k = Math.Min(i + (int)cell.RowSpan, _layoutRows.Count);
							for (h = i; h < k; h++)
							{
								ProcessToken.cellHeight += _rowHeights[h];
							}
							if (ProcessToken.cellHeight < rowW)
							{
								ProcessToken.cellHeight = rowW;
							}
							if (ProcessToken.rowCount > 1)
							{
								rowW = 0;
							}
						}
					}
					if (rowW > rowHeight)
					{
						rowHeight = rowW;
					}
				}
				if (rowHeight > _rowHeights[i])
				{
					_rowHeights[i] = rowHeight;
				}
			}
			// The rows of each span must add up to at least the span's height, and any shortfall
			// goes to the span's last row. Example: two 20-high rows under a span needing 55 make
			// the last row 35. If the rows add up to more, the token grows to their sum instead.
			double tRh = 0;
			foreach (KeyValuePair<PdfFlowTableCell, ProcessToken> pair in _cellProcessingStore)
			{
				ProcessToken = pair.Value;
				tRh = 0;
				i = ProcessToken.startRowIndex;
				for (; i < ProcessToken.startRowIndex + ProcessToken.rowCount; i++)
				{
					tRh += _rowHeights[i];
				}
				if (ProcessToken.cellHeight < tRh)
				{
					ProcessToken.cellHeight = tRh;
				}
				else
				{
					_rowHeights[ProcessToken.startRowIndex + ProcessToken.rowCount - 1] += ProcessToken.cellHeight - tRh;
				}
			}
		}

		private void InsertRowHeight(int rowToInjectAfter, double h)
		{
			// Returns a new array one element longer, with h at the given index and the later
			// heights shifted right. Example: [10, 20, 30] with index 1 and h 0 gives [10, 0, 20,
			// 30].
			double[] newHeights = new double[_rowHeights.Length + 1];
			Array.Copy(_rowHeights, 0, newHeights, 0, rowToInjectAfter);
			Array.Copy(_rowHeights, rowToInjectAfter, newHeights, rowToInjectAfter + 1, _rowHeights.Length - rowToInjectAfter);
			newHeights[rowToInjectAfter] = h;
			_rowHeights = newHeights;
		}

		private void DuplicateCellStoreRow(int rowToBreakAfter)
		{
			// The second part of a split row gets a copy of the map row, inserted just after it,
			// so _cellStore stays parallel to _layoutRows.
			byte[] row = new byte[_columns.Length];
			Array.Copy(_cellStore[rowToBreakAfter], row, row.Length);
			_cellStore.Insert(rowToBreakAfter + 1, row);
		}

		private void MarkSpanStartCells(int row)
		{
			// In the row after the break, the first column of each run of 1s that starts the row
			// or follows a 0 becomes 2, marking where a cut span continues. Runs that follow a 2
			// are left alone. Example: [1, 1, 0, 1, 2, 1] becomes [2, 1, 0, 2, 2, 1].
			byte[] cells = _cellStore[row + 1];
			bool marked = true;
			for (int i = 0; i < cells.Length; i++)
			{
				if (cells[i] == 2)
				{
					marked = false;
				}
				if (cells[i] == 1)
				{
					if (marked)
					{
						cells[i] = 2;
						marked = false;
					}
				}
				if (cells[i] == 0)
				{
					marked = true;
				}
			}
		}

		private void SplitSpannedCells(int row, bool splitLayout)
		{
			// Builds a new span map: tokens that don't cross the break row are kept, and tokens
			// cut by it are split in two.
			Dictionary<PdfFlowTableCell, ProcessToken> newCellProcessMap = new Dictionary<PdfFlowTableCell, ProcessToken>();
			List<ProcessToken> splitTokens = new List<ProcessToken>();

			ProcessToken tok;
			foreach (KeyValuePair<PdfFlowTableCell, ProcessToken> pair in _cellProcessingStore)
			{
				tok = pair.Value;
				if (tok.startRowIndex <= row && row < tok.startRowIndex + tok.rowCount)
				{
					// A span that ends exactly on the break row needs no cut, unless that row was
					// itself split.
					if (row == tok.startRowIndex + tok.rowCount - 1 && !splitLayout)
					{
						newCellProcessMap[pair.Key] = pair.Value;
					}
					else
					{
						splitTokens.Add(tok);
					}
				}
				else
				{
					// When a row was split, spans below the break shift down by one because a row
					// was inserted.
					if (tok.startRowIndex > row)
					{
						if (splitLayout)
						{
							tok.startRowIndex++;
						}
					}
					newCellProcessMap[pair.Key] = pair.Value;
				}
			}

			// Sorting by start column lets the i-th cut span pair with the i-th start mark, left
			// to right, in the row after the break.
			splitTokens.Sort(new CellSpanColumnComparer());
			int k;
			// Unless the row was split, the rows at the break are still the user's rows. The cut
			// spans then go into copies that hold the same cells, and each cell keeps its Row.
			if (!splitLayout && splitTokens.Count > 0)
			{
				for (k = row; k <= row + 1; k++)
				{
					PdfFlowTableRow layoutRow = new PdfFlowTableRow();
					layoutRow.Background = _layoutRows[k].Background;
					layoutRow.MinHeight = _layoutRows[k].MinHeight;
					layoutRow.EnableRowSplit = _layoutRows[k].EnableRowSplit;
					foreach (PdfFlowTableCell cell in _layoutRows[k].Cells)
					{
						PdfFlowTableRow cellRow = cell != null ? cell.Row : null;
						layoutRow.Cells.Add(cell);
						if (cell != null)
						{
							cell.Row = cellRow;
						}
					}
					_layoutRows[k] = layoutRow;
				}
			}
			for (int i = 0; i < splitTokens.Count; i++)
			{
				tok = splitTokens[i];
				if (tok.startRowIndex <= row && row < tok.startRowIndex + tok.rowCount)
				{
					// cellH is the height of the span's rows on this page. Example: a span
					// starting at row 3 over 4 rows, with the break at row 4, keeps rows 3 and 4
					// here; the second part starts at row 5 with 2 rows, or 3 when a row was
					// split.
					double cellH = 0;
					for (k = tok.startRowIndex; k <= row; k++)
					{
						cellH += _rowHeights[k];
					}
					PdfFlowTableCell[] split = tok.cell.Split(tok.cellWidth, cellH);
					// When a cell cannot be split, CloneEmpty supplies the first part instead.
					if (split[0] == null)
					{
						split[0] = tok.cell.CloneEmpty();
					}
					ProcessToken localtok = new ProcessToken();
					localtok.cell = split[0];
					localtok.startColumnIndex = tok.startColumnIndex;
					localtok.columnCount = tok.columnCount;
					localtok.startRowIndex = tok.startRowIndex;
					localtok.rowCount = row - tok.startRowIndex + 1;
					localtok.cellWidth = tok.cellWidth;
					localtok.cellHeight = cellH;
					// Both parts get their spans rewritten to their new row counts.
					localtok.cell.ColSpan = (uint)localtok.columnCount;
					localtok.cell.RowSpan = (uint)localtok.rowCount;

					ProcessToken localtok2 = new ProcessToken();
					localtok2.cell = split[1];
					localtok2.startColumnIndex = tok.startColumnIndex;
					localtok2.columnCount = tok.columnCount;
					localtok2.startRowIndex = row + 1;
					localtok2.rowCount = tok.rowCount - localtok.rowCount;
					if (splitLayout)
					{
						localtok2.rowCount++;
					}
					localtok2.cellWidth = tok.cellWidth;
					// The second part takes the height left over from the span's total.
					localtok2.cellHeight = tok.cellHeight - cellH;
					localtok2.cell.ColSpan = (uint)localtok2.columnCount;
					localtok2.cell.RowSpan = (uint)localtok2.rowCount;

					newCellProcessMap[split[0]] = localtok;
					newCellProcessMap[split[1]] = localtok2;

					// The continued part is inserted into the next row's cell list at the position
					// of the i-th start mark, where positions count the columns marked 0 or 2. The
					// list is padded with nulls if it is shorter.
					MarkSpanStartCells(row);
					byte[] rowCells = _cellStore[row + 1];

					int indexInRow = -1;
					int countIndex = 0;
					for (k = 0; k < rowCells.Length; k++)
					{
						if (rowCells[k] == 2)
						{
							indexInRow++;
							countIndex++;
							if (i == countIndex - 1)
							{
								while (indexInRow > _layoutRows[row + 1].Cells.Count)
								{
									_layoutRows[row + 1].Cells.Add(null);
								}
								_layoutRows[row + 1].Cells.Insert(indexInRow, localtok2.cell);
							}
						}
						if (rowCells[k] == 0)
						{
							indexInRow++;
						}
					}
					// The first part replaces the original cell in the span's start row; a start
					// row above the break row is first swapped for its clone.
					if (tok.startRowIndex == row)
					{
						int cellIndexInRow = _layoutRows[row].Cells.IndexOf(tok.cell);
						_layoutRows[row].Cells[cellIndexInRow] = localtok.cell;
					}
					else
					{
						PdfFlowTableRow upRow = _layoutRows[tok.startRowIndex].Clone();
						int cellIndexInRow = _layoutRows[tok.startRowIndex].Cells.IndexOf(tok.cell);
						_layoutRows[tok.startRowIndex] = upRow;
						upRow.Cells[cellIndexInRow] = localtok.cell;
					}
				}
			}
			_cellProcessingStore = newCellProcessMap;
		}

		private PdfFlowTableCell GetCell(int rowIndex, int columnIndex)
		{
			PdfFlowTableCell cell = null;
			// A position inside a registered span returns the span's cell at the span's start and
			// null anywhere else in it.
			foreach (KeyValuePair<PdfFlowTableCell, ProcessToken> pair in _cellProcessingStore)
			{
				if (rowIndex >= pair.Value.startRowIndex &&
					rowIndex < (pair.Value.startRowIndex + pair.Value.rowCount))
				{
					if (columnIndex >= pair.Value.startColumnIndex &&
						columnIndex < (pair.Value.startColumnIndex + pair.Value.columnCount))
					{
						if (rowIndex == pair.Value.startRowIndex &&
							columnIndex == pair.Value.startColumnIndex)
						{
							return pair.Key;
						}
						return null;
					}
				}
			}

			if (rowIndex >= _layoutRows.Count || columnIndex >= _columns.Length)
			{
				return null;
			}

			// Otherwise the list index is the number of columns up to columnIndex that are not
			// marked 1. Example: with the map [0, 1, 0], column 2 counts columns 0 and 2, so the
			// cell is Cells[1].
			int cellIndex = -1;
			for (int i = 0; i <= columnIndex; i++)
			{
				if (_cellStore[rowIndex][i] != 1)
				{
					cellIndex++;
				}
			}
			// A row with fewer cells than columns gives null for the missing ones.
			if (cellIndex >= 0 && cellIndex < _layoutRows[rowIndex].Cells.Count)
			{
				cell = _layoutRows[rowIndex].Cells[cellIndex];
			}
			return cell;
		}

		internal int GetCellIndex(PdfFlowTableCell cell)
		{
			// Counts the row's columns marked 0 or 2 until the count reaches the cell's position
			// in its row. The result is that position, or -1 when the row's map has too few such
			// columns; cell.Row must be in _layoutRows.
			int cellIndex = -1;
			int rowIndex = _layoutRows.IndexOf(cell.Row);
			int cellInRowIndex = cell.Row.Cells.IndexOf(cell);
			for (int i = 0; i < _columns.Length; i++)
			{
				if (_cellStore[rowIndex][i] == 2 || _cellStore[rowIndex][i] == 0)
				{
					cellIndex++;
				}
				if (cellIndex == cellInRowIndex)
				{
					break;
				}
			}
			if (cellIndex != cellInRowIndex)
			{
				cellIndex = -1;
			}
			return cellIndex;
		}

		internal PdfFlowTableRow[] SplitRow(PdfFlowTableRow row, double availableHeight)
		{
			// Builds two rows from row: the part of each cell that fits in availableHeight, and
			// the remainder.
			PdfFlowTableRow localRow = new PdfFlowTableRow();
			PdfFlowTableRow rest = new PdfFlowTableRow();
			localRow.Background = rest.Background = row.Background;
			// The row's index in its table's _layoutRows selects the map row, the span tokens and
			// GetCell positions.
			int index = row.Table._layoutRows.IndexOf(row);

			bool hasContent = false;
			PdfFlowTableCell[] splitCells = null;
			for (int i = 0; i < _columns.Length; i++)
			{
				PdfFlowTableCell cell = GetCell(index, i);
				if (cell != null)
				{
					ProcessToken ProcessToken = null;
					double cellWidth = _columnWidths[i];
					// Registered spans are not split here. The span's own cell stands in the first
					// row and nothing goes to the second, because SplitSpannedCells cuts spans
					// afterwards.
					if (_cellProcessingStore.ContainsKey(cell))
					{
						ProcessToken = _cellProcessingStore[cell];
						cellWidth = ProcessToken.cellWidth;
					}

					int cellIndex = _layoutRows[index].Cells.IndexOf(cell);
					if (row.Cells[cellIndex] != null && ProcessToken == null)
					{
						splitCells = row.Cells[cellIndex].Split(cellWidth, availableHeight);
					}
					else
					{
						splitCells = new PdfFlowTableCell[2];
					}
					// The cut edge has no border: the first part loses its bottom border and the
					// second its top border.
					if (splitCells[0] != null && splitCells[0].Borders != null && splitCells[0].Borders.Bottom != null)
					{
						splitCells[0].Borders.Bottom = null;
						splitCells[0].Borders.IsBottomDirty = false;
					}
					if (splitCells[1] != null && splitCells[1].Borders != null && splitCells[1].Borders.Top != null)
					{
						splitCells[1].Borders.Top = null;
						splitCells[1].Borders.IsTopDirty = false;
					}
					if (splitCells[0] != null)
					{
						// The split counts only if at least one first part is not a stub.
						hasContent = hasContent || !splitCells[0].IsStub;
					}
					if (ProcessToken != null)
					{
						splitCells[0] = ProcessToken.cell;
					}
					localRow.Cells.Add(splitCells[0]);
					if (ProcessToken == null)
					{
						rest.Cells.Add(splitCells[1]);
					}
				}
			}
			PdfFlowTableRow[] result = new PdfFlowTableRow[2];
			if (hasContent)
			{
				result[0] = localRow;
				result[1] = rest;
			}
			else
			{
				// When nothing fits, result[0] is null and the original row is returned, with each
				// cell's Row set back to it.
				result[0] = null;
				result[1] = row;
				for (int i = 0; i < row.Cells.Count; i++)
				{
					if (row.Cells[i] != null)
					{
						row.Cells[i].Row = row;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// A span's rectangle in layout-row and column indexes, with the width and height it is
		/// drawn at.
		/// </summary>
		private class ProcessToken
		{
			internal PdfFlowTableCell cell;
			internal int startRowIndex;
			internal int startColumnIndex;
			internal int rowCount;
			internal int columnCount;
			internal double cellWidth;
			internal double cellHeight;
			public ProcessToken()
			{

			}
		}
		/// <summary>
		/// Orders tokens by start column only; tokens with equal start columns compare as 0.
		/// </summary>
		private class CellSpanColumnComparer : IComparer<ProcessToken>
		{
			public CellSpanColumnComparer()
			{

			}
			public int Compare(ProcessToken x, ProcessToken y)
			{
				if (x.startColumnIndex < y.startColumnIndex)
				{
					return -1;
				}
				if (x.startColumnIndex > y.startColumnIndex)
				{
					return 1;
				}
				return 0;
			}
		}
	}
}
