/*
 * Holds one table row: its cells, an optional background, a minimum height, a flag that allows the
 * row to split, and a link to its owning table, which the row collection keeps current. MinHeight
 * falls back to the table's MinRowHeight while the row's own value is 0.
 */
using System;

using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.FlowDocument
{
	public class PdfFlowTableRow
	{
		private PdfFlowTableContent table;
		private PdfFlowTableCellCollection cells;
		private PdfBrush background;
		private double minHeight = 0;
		private bool enableRowSplit = true;

		public PdfFlowTableRow()
		{
			cells = new PdfFlowTableCellCollection(this);
			enableRowSplit = true;
		}

		/// <summary>
		/// Each non-null argument becomes a string cell made from its ToString; nulls are skipped,
		/// so later values move one column left.
		/// </summary>
		public PdfFlowTableRow(params object[] cellContents) :
			this()
		{
			if (cellContents != null)
			{
				for (int i = 0; i < cellContents.Length; i++)
				{
					if (cellContents[i] != null)
					{
						cells.Add(new PdfFlowTableStringCell(cellContents[i].ToString()));
					}
				}
			}
		}

		/// <summary>
		/// True if any non-null cell reports CanSplit; image and form XObject cells always
		/// report false.
		/// </summary>
		internal bool CanSplit
		{
			get
			{
				bool showBorder = false;

				for (int i = 0; i < cells.Count; i++)
				{
					if (cells[i] != null)
					{
						showBorder = showBorder || cells[i].CanSplit;
					}
				}

				return showBorder;
			}
		}

		public PdfFlowTableContent Table
		{
			get
			{
				return table;
			}

			internal set
			{
				table = value;
			}
		}

		public PdfFlowTableCellCollection Cells
		{
			get
			{
				return cells;
			}
		}

		public PdfBrush Background
		{
			get
			{
				return background;
			}
			set
			{
				background = value;
			}
		}

		public double MinHeight
		{
			get
			{
				// A value of 0 means unset; a row with no table then reports 0.
				if (minHeight > 0)
				{
					return minHeight;
				}
				else if (table != null)
				{
					return table.MinRowHeight;
				}

				return minHeight;
			}
			// Negative values throw; 0 restores the fallback to the table's minimum.
			set
			{
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException("MinHeight");
				}

				minHeight = value;
			}
		}

		public bool EnableRowSplit
		{
			get
			{
				return enableRowSplit;
			}
			set
			{
				enableRowSplit = value;
			}
		}

		/// <summary>
		/// Only cells are copied, each through its own Clone, and null slots are kept so column
		/// positions match. Table, Background, MinHeight and EnableRowSplit start at their
		/// defaults.
		/// </summary>
		internal virtual PdfFlowTableRow Clone()
		{
			PdfFlowTableRow row = new PdfFlowTableRow();

			for (int i = 0; i < cells.Count; i++)
			{
				if (cells[i] != null)
				{
					row.Cells.Add(cells[i].Clone());
				}
				else
				{
					row.Cells.Add(null);
				}
			}

			return row;
		}
	}
}
