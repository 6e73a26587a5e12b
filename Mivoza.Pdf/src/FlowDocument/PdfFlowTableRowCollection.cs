/*
 * Row list of a table that keeps each row's Table link in step with membership: inserting or
 * replacing a row points it at the owning table, and removing one clears the link. AddRowWithCells
 * builds a row from loose values and picks a cell type for each from its runtime type, going
 * through the table's CreateCell when the table's DefaultCell is of the same kind.
 */
using System.Collections.ObjectModel;

using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.FlowDocument
{
	public class PdfFlowTableRowCollection : Collection<PdfFlowTableRow>
	{
		private PdfFlowTableContent table;

		internal PdfFlowTableRowCollection(PdfFlowTableContent table)
		{
			this.table = table;
		}

		protected override void InsertItem(int index, PdfFlowTableRow newItem)
		{
			newItem.Table = table;
			base.InsertItem(index, newItem);
		}

		protected override void SetItem(int index, PdfFlowTableRow newItem)
		{
			newItem.Table = table;
			base.SetItem(index, newItem);
		}

		protected override void RemoveItem(int index)
		{
			// Clears the link before removal, while the row is still reachable by index.
			this[index].Table = null;
			base.RemoveItem(index);
		}

		protected override void ClearItems()
		{
			base.ClearItems();
		}

		/// <summary>
		/// Table is set here and again by InsertItem, since Collection.Add routes through it; the
		/// empty row is returned for filling.
		/// </summary>
		public PdfFlowTableRow Add()
		{
			PdfFlowTableRow newRow = new PdfFlowTableRow();
			newRow.Table = table;
			base.Add(newRow);
			return newRow;
		}

		/// <summary>
		/// Tests run in order: null, PdfImage, PdfFormXObject, PdfFlowTableCell, PdfFlowContent,
		/// then anything else, and the first match wins. Unlike the row constructor, a null adds an
		/// empty string cell, so the columns stay aligned.
		/// </summary>
		public PdfFlowTableRow AddRowWithCells(params object[] cellContents)
		{
			PdfFlowTableRow newRow = Add();

			if (cellContents != null)
			{
				// Worked out once per call from table.DefaultCell; each flag decides whether
				// matching values go through table.CreateCell or get a plain new cell.
				bool stringStubPdfFlowTableCell = table.DefaultCell is PdfFlowTableStringCell;
				bool defaultPdfFlowTableImageCell = table.DefaultCell is PdfFlowTableImageCell;
				bool defaultPdfFlowTableFormXObjectCell = table.DefaultCell is PdfFlowTableFormXObjectCell;

				for (int i = 0; i < cellContents.Length; i++)
				{
					if (cellContents[i] == null)
					{
						newRow.Cells.Add(new PdfFlowTableStringCell());
					}
					else if (cellContents[i] is PdfImage)
					{
						if (defaultPdfFlowTableImageCell)
						{
							newRow.Cells.Add(table.CreateCell(cellContents[i]));
						}
						else
						{
							newRow.Cells.Add(new PdfFlowTableImageCell((PdfImage)cellContents[i]));
						}
					}
					else if (cellContents[i] is PdfFormXObject)
					{
						if (defaultPdfFlowTableFormXObjectCell)
						{
							newRow.Cells.Add(table.CreateCell(cellContents[i]));
						}
						else
						{
							newRow.Cells.Add(new PdfFlowTableFormXObjectCell((PdfFormXObject)cellContents[i]));
						}
					}
					else if (cellContents[i] is PdfFlowTableCell)
					{
						// An existing cell is added as is, not copied.
						newRow.Cells.Add(cellContents[i] as PdfFlowTableCell);
					}
					else if (cellContents[i] is PdfFlowContent)
					{
						// Other flow content is wrapped in a new composite cell as its only item.
						PdfFlowTableCompositeCell cell = new PdfFlowTableCompositeCell();
						cell.Content.Add(cellContents[i] as PdfFlowContent);
						newRow.Cells.Add(cell);
					}
					else if (stringStubPdfFlowTableCell)
					{
						newRow.Cells.Add(table.CreateCell(cellContents[i]));
					}
					else
					{
						// If the default cell is not a string cell, any remaining value becomes a
						// string cell made from its ToString.
						newRow.Cells.Add(new PdfFlowTableStringCell(cellContents[i].ToString()));
					}
				}
			}

			return newRow;
		}
	}
}
