using System;
using System.Collections.ObjectModel;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Text;

namespace Mivoza.Pdf.FlowDocument
{
    /// <summary>
    /// Represents a table cell contents.
    /// </summary>
    public abstract class PdfFlowTableCell
    {
        /// <summary>
        /// Initializes a new instance of the PdfFlowTableCell class.
        /// </summary>
        public PdfFlowTableCell()
        {
            background = null;
            innerMargins = new PdfFlowContentMargins();
            horizontalAlign = PdfGraphicAlign.Near;
            verticalAlign = PdfGraphicAlign.Near;
            widthForCellHeight = -1;
            cellHeight = 0.0;
            rowSpan = 1;
            colSpan = 1;
            isStub = false;
        }

        /// <summary>
        /// A cell flagged with IsStub (the stub left when content is deferred to the next page)
        /// reports false here.
        /// </summary>
        internal virtual bool CanSplit => !isStub;

        /// <summary>
        /// Gets or sets a PdfTableRow that contains this cell.
        /// </summary>
        public PdfFlowTableRow Row
        {
            get { return parent; }
            internal set { parent = value; }
        }

        /// <summary>
        /// Gets or sets a brush used to paint on table cell background.
        /// </summary>
        public PdfBrush Background
        {
            get { return background; }
            set { background = value; }
        }

        /// <summary>
        /// Gets or sets the table cell inner margins (inside border).
        /// </summary>
        public PdfFlowContentMargins InnerMargins
        {
            get { return innerMargins; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("InnerMargins");
                }
                innerMargins = value;
            }
        }

        /// <summary>
        /// Sets or sets a number of table rows spanned by the cell.
        /// </summary>
        public uint RowSpan
        {
            get { return rowSpan; }
            set
            {
                // Spans are at least 1, and 1 is the default from the constructor.
                if (value < 1u)
                    throw new ArgumentOutOfRangeException("RowSpan cannot be less than 1.");
                rowSpan = value;
            }
        }

        /// <summary>
        /// Gets or sets the number of table columns spanned by the cell. 
        /// </summary>
        public uint ColSpan
        {
            get { return colSpan; }
            set
            {
                if (value < 1u)
                    throw new ArgumentOutOfRangeException("ColSpan cannot be less than 1.");
                colSpan = value;
            }
        }

        /// <summary>
        /// Gets or sets the horizontal alignment of child widget within the table cell.
        /// </summary>
        public PdfGraphicAlign HorizontalAlign
        {
            get { return horizontalAlign; }
            set
            {
                horizontalAlign = value;
                horizontalAlignIsSet = true;
            }
        }

        /// <summary>
        /// Gets or sets the vertical alignment of child element within the table cell.
        /// </summary>
        public PdfGraphicAlign VerticalAlign
        {
            get { return verticalAlign; }
            set
            {
                verticalAlign = value;
                verticalAlignIsSet = true;
            }
        }

        internal bool HorizontalAlignIsSet
        {
            get { return horizontalAlignIsSet; }
            set { horizontalAlignIsSet = value; }
        }
        internal bool VerticalAlignIsSet
        {
            get { return verticalAlignIsSet; }
            set { verticalAlignIsSet = value; }
        }

        /// <summary>
        /// Gets or sets the PdfFlowTableCell borders. If specified overrides parent table's Borders property value for this cell.
        /// </summary>
        public PdfFlowContentBorders Borders
        {
            get { return borders; }
            set
            {
                borders = value;
                bordersIsSet = true;
            }
        }
        internal bool BordersIsSet
        {
            get { return bordersIsSet; }
            set { bordersIsSet = value; }
        }
        internal bool IsStub
        {
            get { return isStub; }
            set { isStub = value; }
        }

        internal virtual PdfFlowTableCell Clone()
        {
            throw new NotImplementedException();
        }
        internal virtual PdfFlowTableCell CloneEmpty()
        {
            throw new NotImplementedException();
        }
        internal virtual double GetCellHeight(double width)
        {
            return cellHeight;
        }
        internal virtual PdfFlowTableCell[] Split(double width, double height)
        {
            throw new NotImplementedException();
        }
        internal virtual void Draw(PdfGraphics graphics, int row, double x, double y, double width, double height)
        {
        }

        internal void DrawBackground(PdfGraphics graphics, int row, double x, double y, double width, double height)
        {
            // The row argument is passed on as the column index for the background lookup.
            PdfBrush cellBackground = GetBackground(row);
            if (cellBackground != null)
            {
                graphics.DrawRectangle(cellBackground, x, y, width, height);
            }
        }
        internal void DrawBorders(
            PdfGraphics graphics,
            PdfPen borderTop, PdfPen borderRight, PdfPen borderBottom, PdfPen borderLeft,
            double x, double y, double width, double height)
        {
            // When all four sides use the same non-null pen instance, one rectangle is drawn
            // instead of four lines, so the corners are joined. The comparison is by reference, so
            // equal but separate pens still take the line path.
            if (borderTop != null &&
                borderTop == borderRight &&
                borderRight == borderBottom &&
                borderBottom == borderLeft &&
                borderLeft == borderTop)
            {
                graphics.DrawRectangle(borderTop, x, y, width, height);
                return;
            }

            double topHalfLineWidth = 0;
            if (borderTop != null)
            {
                graphics.DrawLine(borderTop, x, y, x + width, y);
                topHalfLineWidth = borderTop.Width / 2.0;
            }

            double bottomHalfLineWidth = 0;
            if (borderBottom != null)
            {
                // The bottom line runs right to left and the left line runs bottom to top, so the
                // outline is traced as one loop around the cell.
                graphics.DrawLine(borderBottom, x + width, y + height, x, y + height);
                bottomHalfLineWidth = borderBottom.Width / 2.0;
            }

            if (borderRight != null)
            {
                // Side lines are stretched by half the top and bottom line widths so that they
                // cover the corners left by butt caps. Square and round caps already extend past
                // the end, so no stretch is added for them.
                double topHalfLineWidthTemp = topHalfLineWidth;
                double bottomHalfLineWidthTemp = bottomHalfLineWidth;
                if (borderRight.LineCap == PdfLineCap.Square || borderRight.LineCap == PdfLineCap.Round)
                {
                    topHalfLineWidthTemp = 0;
                    bottomHalfLineWidthTemp = 0;
                }
                graphics.DrawLine(borderRight, x + width, y - topHalfLineWidthTemp, x + width, y + height + bottomHalfLineWidthTemp);
            }
            if (borderLeft != null)
            {
                double topHalfLineWidthTemp = topHalfLineWidth;
                double bottomHalfLineWidthTemp = bottomHalfLineWidth;
                if (borderLeft.LineCap == PdfLineCap.Square || borderLeft.LineCap == PdfLineCap.Round)
                {
                    topHalfLineWidthTemp = 0;
                    bottomHalfLineWidthTemp = 0;
                }
                graphics.DrawLine(borderLeft, x, y + height + bottomHalfLineWidthTemp, x, y - topHalfLineWidthTemp);
            }
        }

        internal int GetCellIndex() => parent.Table.GetCellIndex(this);

        /// <summary>
        /// Border resolution: a pen set on the cell wins. Otherwise the table border is used, but
        /// only when the cell never had Borders assigned, or when it has borders with this side
        /// null and that side's flag not set. Assigning Borders = null explicitly suppresses the
        /// table border. The other three sides follow the same rule, each with its own flag.
        /// </summary>
        internal PdfPen GetTopBorder()
        {
            PdfPen native = null;
            if (borders != null && borders.Top != null)
            {
                native = borders.Top;
            }
            else if (borders == null && !bordersIsSet || borders != null && borders.Top == null && !borders.IsTopDirty)
            {
                if (parent != null && parent.Table != null)
                {
                    native = parent.Table.Border;
                }
            }
            return native;
        }
        internal PdfPen GetRightBorder()
        {
            PdfPen native = null;
            if (borders != null && borders.Right != null)
            {
                native = borders.Right;
            }
            else if (borders == null && !bordersIsSet || borders != null && borders.Right == null && !borders.IsRightDirty)
            {
                if (parent != null && parent.Table != null)
                {
                    native = parent.Table.Border;
                }
            }
            return native;
        }
        internal PdfPen GetBottomBorder()
        {
            PdfPen native = null;
            if (borders != null && borders.Bottom != null)
            {
                native = borders.Bottom;
            }
            else if (borders == null && !bordersIsSet || borders != null && borders.Bottom == null && !borders.IsBottomDirty)
            {
                if (parent != null && parent.Table != null)
                {
                    native = parent.Table.Border;
                }
            }
            return native;
        }
        internal PdfPen GetLeftBorder()
        {
            PdfPen native = null;
            if (borders != null && borders.Left != null)
            {
                native = borders.Left;
            }
            else if (borders == null && !bordersIsSet || borders != null && borders.Left == null && !borders.IsLeftDirty)
            {
                if (parent != null && parent.Table != null)
                {
                    native = parent.Table.Border;
                }
            }
            return native;
        }

        /// <summary>
        /// Background falls back from the cell to the row, then to the column at the given index.
        /// The index must be valid for Columns when both the cell and row backgrounds are null.
        /// </summary>
        internal PdfBrush GetBackground(int columnIndex)
        {
            PdfBrush cellBackground = background;
            if (cellBackground == null)
            {
                if (parent != null)
                {
                    cellBackground = parent.Background;
                    if (cellBackground == null)
                    {
                        cellBackground = parent.Table.Columns[columnIndex].Background;
                    }
                }
            }
            return cellBackground;
        }
        /// <summary>
        /// An alignment set on the cell wins, even when it is set to Near. Otherwise the column's
        /// alignment applies, and Near is used when the cell has no row or table.
        /// </summary>
        internal PdfGraphicAlign GetHorizontalAlign(int columnIndex)
        {
            PdfGraphicAlign cellHorizontalAlign = PdfGraphicAlign.Near;
            if (horizontalAlignIsSet)
            {
                cellHorizontalAlign = horizontalAlign;
            }
            else if (parent != null && parent.Table != null)
            {
                cellHorizontalAlign = parent.Table.Columns[columnIndex].HorizontalAlign;
            }
            return cellHorizontalAlign;
        }
        internal PdfGraphicAlign GetVerticalAlign(int columnIndex)
        {
            PdfGraphicAlign cellVerticalAlign = PdfGraphicAlign.Near;
            if (verticalAlignIsSet)
            {
                cellVerticalAlign = verticalAlign;
            }
            else if (parent != null && parent.Table != null)
            {
                cellVerticalAlign = parent.Table.Columns[columnIndex].VerticalAlign;
            }
            return cellVerticalAlign;
        }
        protected double widthForCellHeight;
        protected double cellHeight;

        private PdfFlowTableRow parent;
        private PdfBrush background;
        private PdfFlowContentMargins innerMargins;
        private uint rowSpan;
        private uint colSpan;
        private PdfGraphicAlign horizontalAlign;
        private PdfGraphicAlign verticalAlign;
        private bool horizontalAlignIsSet;
        private bool verticalAlignIsSet;
        private PdfFlowContentBorders borders;
        private bool bordersIsSet;
        private bool isStub;
    }

    /// <summary>
    /// Represents a collection of PdfTableCell elements.
    /// </summary>
    public class PdfFlowTableCellCollection : Collection<PdfFlowTableCell>
    {
        internal PdfFlowTableCellCollection(PdfFlowTableRow parentRow)
        {
            parent = parentRow;
        }

        /// <summary>
        /// Inserts an element into the Collection at the specified index.
        /// </summary>
        protected override void InsertItem(int index, PdfFlowTableCell newItem)
        {
            if (newItem != null)
            {
                newItem.Row = parent;
            }
            base.InsertItem(index, newItem);
        }
        /// <summary>
        /// Replaces the element at the specified index.
        /// </summary>
        protected override void SetItem(int index, PdfFlowTableCell newItem)
        {
            // Unlike InsertItem, this dereferences the new item without a null check.
            newItem.Row = parent;
            base.SetItem(index, newItem);
        }
        /// <summary>
        /// Removes the element at the specified index of the Collection.
        /// </summary>
        protected override void RemoveItem(int index)
        {
            // The cell being removed is detached from its row. ClearItems detaches nothing, so
            // cleared cells keep their Row reference.
            this[index].Row = null;
            base.RemoveItem(index);
        }
        /// <summary>
        /// Removes all elements from the Collection.
        /// </summary>
        protected override void ClearItems()
        {
            base.ClearItems();
        }

        private PdfFlowTableRow parent;
    }

    /// <summary>
    /// Represents a table column properties when created by PdfTable.
    /// </summary>
    public class PdfFlowTableColumn
    {
        /// <summary>
        /// Initializes a new instance of the PdfTableColumn class.
        /// </summary>
        public PdfFlowTableColumn()
            : this(0.0)
        {
        }
        /// <summary>
        /// Initializes a new instance of the PdfTableColumn class with specified width.
        /// </summary>
        /// <param name="width">The column width.</param>
        public PdfFlowTableColumn(double width)
            : this(width, false)
        {
        }
        /// <summary>
        /// Initializes a new instance of the PdfTableColumn class with specified width, defines whether specified width relative to table size.
        /// </summary>
        /// <param name="width">The column width.</param>
        /// <param name="widthIsRelativeToTable">Determines whether width is specified in absolute terms or relative to table total width.</param>
        public PdfFlowTableColumn(double width, bool widthIsRelativeToTable)
            : this(width, PdfGraphicAlign.Near, PdfGraphicAlign.Near, null)
        {
            // The four-argument constructor resets this flag to false, so it has to be assigned
            // after that constructor has run.
            this.widthIsRelativeToTable = widthIsRelativeToTable;
        }
        /// <summary>
        /// Initializes a new instance of the PdfTableColumn class with specified width, horizontal alignment, vertical alignment and background.
        /// </summary>
        /// <param name="width">The column width.</param>
        /// <param name="horizontalAlign">The horizontal alignment of a child element within a cell.</param>
        /// <param name="verticalAlign">The vertical alignment of a child element within a cell.</param>
        /// <param name="background">The brush used to paint cells background.</param>
        public PdfFlowTableColumn(double width, PdfGraphicAlign horizontalAlign, PdfGraphicAlign verticalAlign, PdfBrush background)
        {
            this.width = width;
            this.widthIsRelativeToTable = false;
            this.horizontalAlign = horizontalAlign;
            this.verticalAlign = verticalAlign;
            this.background = background;
        }

        /// <summary>
        /// Copy-constructor.
        /// </summary>
        /// <param name="source">PdfTableColumn object being copied.</param>
        public PdfFlowTableColumn(PdfFlowTableColumn source)
        {
            this.width = source.width;
            this.widthIsRelativeToTable = source.widthIsRelativeToTable;
            this.horizontalAlign = source.horizontalAlign;
            this.verticalAlign = source.verticalAlign;
            this.background = source.background;
        }

        /// <summary>
        /// Gets or sets the column width.
        /// </summary>
        public double Width
        {
            get { return width; }
            set { width = value; }
        }
        /// <summary>
        /// Gets or sets whether width is specified in absolute terms or relative to table total width.
        /// </summary>
        public bool WidthIsRelativeToTable
        {
            get { return widthIsRelativeToTable; }
            set { widthIsRelativeToTable = value; }
        }
        /// <summary>
        /// the horizontal alignment of child element within cell.
        /// </summary>
        public PdfGraphicAlign HorizontalAlign
        {
            get { return horizontalAlign; }
            set { horizontalAlign = value; }
        }
        /// <summary>
        /// Gets or sets the vertical alignment of child element within cell.
        /// </summary>
        public PdfGraphicAlign VerticalAlign
        {
            get { return verticalAlign; }
            set { verticalAlign = value; }
        }
        /// <summary>
        /// Gets or sets the brush used to paint cells background.
        /// </summary>
        public PdfBrush Background
        {
            get { return background; }
            set { background = value; }
        }

        private double width;
        private bool widthIsRelativeToTable;
        private PdfGraphicAlign horizontalAlign;
        private PdfGraphicAlign verticalAlign;
        private PdfBrush background;
    }

    /// <summary>
    /// Represents a composite table cell that can contain other widgets.
    /// </summary>
    public class PdfFlowTableCompositeCell : PdfFlowTableCell
    {
        /// <summary>
        /// Initializes a new instance of the PdfFlowTableCompositeCell class.
        /// </summary>
        public PdfFlowTableCompositeCell()
        {
            content = new PdfFlowContentCollection();
        }

        /// <summary>
        /// Copy-constructor.
        /// </summary>
        /// <param name="source">PdfFlowTableCompositeCell object being copied.</param>
        public PdfFlowTableCompositeCell(PdfFlowTableCompositeCell source)
            : this()
        {
            // The copy shares the brush and the child content objects with the source. Margins and
            // borders are cloned, so later margin edits on a split piece do not touch the
            // original.
            this.Background = source.Background;
            this.InnerMargins = new PdfFlowContentMargins(source.InnerMargins);
            if (source.Borders != null)
            {
                this.Borders = new PdfFlowContentBorders(source.Borders);
            }
            BordersIsSet = source.BordersIsSet;
            this.HorizontalAlign = source.HorizontalAlign;
            // Assigning the alignments through their setters marks them as set, so the flags are
            // cleared again. A copy therefore keeps resolving its alignment from the column, as
            // the source would have, unless the flags are set later.
            this.HorizontalAlignIsSet = false;
            this.VerticalAlign = source.VerticalAlign;
            this.VerticalAlignIsSet = false;
            this.ColSpan = source.ColSpan;
            this.RowSpan = source.RowSpan;
            for (int i = 0; i < source.content.Count; i++)
            {
                content.Add(source.content[i]);
            }
        }

        /// <summary>
        /// Gets the PdfFlowContentCollection with content of this cell.
        /// </summary>
        public PdfFlowContentCollection Content
        {
            get { return content; }
        }

        internal override PdfFlowTableCell Clone()
        {
            // The clone has the same content. CloneEmpty is the same clone with the content
            // emptied, which the splitter then fills.
            return new PdfFlowTableCompositeCell(this);
        }
        internal override PdfFlowTableCell CloneEmpty()
        {
            PdfFlowTableCompositeCell cell = Clone() as PdfFlowTableCompositeCell;
            cell.content.Clear();
            return cell;
        }

        internal override double GetCellHeight(double width)
        {
            // Height is cached per width: it is recomputed only when the width differs from the
            // last one, so -1 from the constructor forces the first computation. Anything that
            // changes borders, margins or content afterwards is not reflected until a different
            // width is asked for.
            if (widthForCellHeight != width)
            {
                widthForCellHeight = width;
                cellHeight = 0;
                PdfPen borderTop = GetTopBorder();
                double borderTopHalfLineWidth = borderTop != null ? borderTop.Width / 2.0 : 0;
                PdfPen borderRight = GetRightBorder();
                double borderRightHalfLineWidth = borderRight != null ? borderRight.Width / 2.0 : 0;
                PdfPen borderBottom = GetBottomBorder();
                double borderBottomHalfLineWidth = borderBottom != null ? borderBottom.Width / 2.0 : 0;
                PdfPen borderLeft = GetLeftBorder();
                double borderLeftHalfLineWidth = borderLeft != null ? borderLeft.Width / 2.0 : 0;

                // Vertical overhead is both margins plus half of each horizontal border, because a
                // border line is centred on the cell edge. Example: margins 2 and 2, top pen 1 and
                // bottom pen 3 give 2 + 2 + 0.5 + 1.5 = 6 before any content.
                cellHeight = this.InnerMargins.Top + this.InnerMargins.Bottom + borderTopHalfLineWidth + borderBottomHalfLineWidth;

                // Content width removes both horizontal margins and half of each side border.
                // Example: width 100, margins 4 and 4, pens 2 and 2 give 100 - 8 - 1 - 1 = 90.
                double contentWidth = width - this.InnerMargins.Left - this.InnerMargins.Right - borderLeftHalfLineWidth - borderRightHalfLineWidth;
                for (int i = 0; i < content.Count; i++)
                {
                    content[i].ResetLayout();
                    cellHeight += content[i].GetContentHeight(contentWidth);
                }
            }
            return cellHeight;
        }
        internal override PdfFlowTableCell[] Split(double width, double height)
        {
            PdfFlowTableCompositeCell currentCell = null;
            PdfFlowTableCompositeCell nextCell = this;


            PdfPen borderTop = GetTopBorder();
            double borderTopHalfLineWidth = borderTop != null ? borderTop.Width / 2.0 : 0;
            PdfPen borderBottom = GetBottomBorder();
            double borderBottomHalfLineWidth = borderBottom != null ? borderBottom.Width / 2.0 : 0;
            PdfPen borderLeft = GetLeftBorder();
            double borderLeftHalfLineWidth = borderLeft != null ? borderLeft.Width / 2.0 : 0;
            PdfPen borderRight = GetRightBorder();
            double borderRightHalfLineWidth = borderRight != null ? borderRight.Width / 2.0 : 0;

            // width and height for children minus cell's margins and borders
            double childrenWidth = width - this.InnerMargins.Left - this.InnerMargins.Right - borderLeftHalfLineWidth - borderRightHalfLineWidth;
            // Only the top margin is subtracted here, not the bottom one, so the part kept on this
            // page may use the space of the bottom margin. The piece kept on this page then gets
            // its bottom margin set to zero.
            double childrenHeight = height - this.InnerMargins.Top - borderTopHalfLineWidth - borderBottomHalfLineWidth;


            double contentHeight = 0;
            double currentHeight = 0;
            int index;
            for (index = 0; index < content.Count; index++)
            {
                currentHeight = content[index].GetContentHeight(childrenWidth);
                // Children are taken in order while their summed height fits. The first child that
                // would overflow stops the loop and its index marks the split point.
                if (contentHeight + currentHeight > childrenHeight)
                {
                    break;
                }
                contentHeight += currentHeight;
            }

            // A negative height means not even the margins and borders fit. This page then gets an
            // empty stub cell flagged by IsStub, which hides it from CanSplit, and the whole
            // cell moves on unchanged.
            if (childrenHeight < 0)
            {
                currentCell = (PdfFlowTableCompositeCell)CloneEmpty();
                currentCell.IsStub = true;
                nextCell = this;
            }
            else if (index < content.Count)
            {
                // The overflowing child is asked to split itself into the remaining height.
                // Element 0 is the part that fits, element 1 is the rest, and either may be null.
                PdfFlowContent[] splitted = content[index].Split(childrenWidth, childrenHeight - contentHeight);
                // If nothing of the very first child fits, splitting would leave an empty first
                // piece, so the whole cell is deferred exactly as in the negative-height case.
                if (splitted[0] == null && index == 0)
                {
                    currentCell = (PdfFlowTableCompositeCell)CloneEmpty();
                    currentCell.IsStub = true;
                    nextCell = this;
                }
                else
                {
                    currentCell = (PdfFlowTableCompositeCell)CloneEmpty();
                    // The two pieces join at the split, so the first piece drops its bottom margin
                    // and the second piece drops its top margin. Without this the margins would
                    // appear in the middle of the content.
                    currentCell.InnerMargins.Bottom = 0;
                    nextCell = (PdfFlowTableCompositeCell)CloneEmpty();
                    nextCell.InnerMargins.Top = 0;

                    int i;
                    for (i = 0; i < index; i++)
                    {
                        currentCell.Content.Add(content[i]);
                    }
                    if (splitted[0] != null)
                    {
                        currentCell.Content.Add(splitted[0]);
                    }
                    if (splitted[1] != null)
                    {
                        nextCell.Content.Add(splitted[1]);
                    }
                    for (i = index + 1; i < content.Count; i++)
                    {
                        nextCell.Content.Add(content[i]);
                    }
                }
            }
            else // index == Content.Count, widget does not need to be split
            {
                currentCell = (PdfFlowTableCompositeCell)Clone();
                currentCell.InnerMargins.Bottom = 0;
                nextCell = (PdfFlowTableCompositeCell)CloneEmpty();
            }
            // The result is always two cells: what is drawn on this page, then what continues on
            // the next page.
            return new PdfFlowTableCell[2] { currentCell, nextCell };
        }
        internal override void Draw(PdfGraphics graphics, int row, double x, double y, double width, double height)
        {
            base.DrawBackground(graphics, row, x, y, width, height);

            PdfPen borderTop = GetTopBorder();
            double borderTopHalfLineWidth = borderTop != null ? borderTop.Width / 2.0 : 0;
            PdfPen borderRight = GetRightBorder();
            double borderRightHalfLineWidth = borderRight != null ? borderRight.Width / 2.0 : 0;
            PdfPen borderBottom = GetBottomBorder();
            double borderBottomHalfLineWidth = borderBottom != null ? borderBottom.Width / 2.0 : 0;
            PdfPen borderLeft = GetLeftBorder();
            double borderLeftHalfLineWidth = borderLeft != null ? borderLeft.Width / 2.0 : 0;

            double contentWidth = width - this.InnerMargins.Left - this.InnerMargins.Right - borderLeftHalfLineWidth - borderRightHalfLineWidth;
            double contentHeight = height - this.InnerMargins.Top - this.InnerMargins.Bottom - borderTopHalfLineWidth - borderBottomHalfLineWidth;
            DrawBorders(graphics, borderTop, borderRight, borderBottom, borderLeft, x, y, width, height);

            double contentX = x + this.InnerMargins.Left + borderLeftHalfLineWidth;
            double contentY = y + this.InnerMargins.Top + borderTopHalfLineWidth;

            PdfGraphicAlign currentVerticalAlign = this.VerticalAlign;
            switch (currentVerticalAlign)
            {
                case PdfGraphicAlign.Center:
                    // Centre and far alignment position the block by the cached total height from
                    // GetCellHeight, which already includes margins and borders. The top margin and
                    // top border are then added to reach the start of the content.
                    contentY = y + (height - GetCellHeight(width)) / 2.0 + this.InnerMargins.Top + borderTopHalfLineWidth;
                    break;
                case PdfGraphicAlign.Far:
                    contentY = y + height - GetCellHeight(width) + this.InnerMargins.Top + borderTopHalfLineWidth;
                    break;
                default:
                    break;
            }

            double currentContentHeight = 0;
            PdfVisualRectangle[] childrenSize = new PdfVisualRectangle[3]
            {
                new PdfVisualRectangle(x, y, 0.0, 0.0),
                new PdfVisualRectangle(),
                new PdfVisualRectangle()
            };
            for (int i = 0; i < content.Count; i++)
            {
                // The x position is reset for every child, because horizontal alignment below may
                // move it for just one child.
                contentX = x + this.InnerMargins.Left + borderLeftHalfLineWidth;
                content[i].ResetLayout();
                content[i].Layout(contentX, contentY, contentWidth, contentHeight, childrenSize, ref currentContentHeight);

                // Only children whose own alignment is Near are placed by the cell's alignment.
                // The offsets use the width reported in childrenSize[2] after Layout.
                if (content[i].GetHorizontalAlign() == PdfGraphicAlign.Near)
                {
                    PdfGraphicAlign horizontalAlign = this.HorizontalAlign;
                    switch (horizontalAlign)
                    {
                        case PdfGraphicAlign.Center:
                            contentX = x + (width - childrenSize[2].Width) / 2.0;
                            break;
                        case PdfGraphicAlign.Far:
                            contentX = x + width - childrenSize[2].Width;
                            break;
                        default:
                            break;
                    }

                    childrenSize[0].Left = contentX + content[i].OuterMargins.Left;
                    childrenSize[1].Left = contentX + content[i].OuterMargins.Left + content[i].InnerMargins.Left;
                    childrenSize[2].Left = contentX;
                }

                content[i].Draw(graphics, contentX, contentY, contentWidth, contentHeight, childrenSize);

                // Children stack vertically. currentContentHeight is written by Layout
                // through the ref parameter.
                contentY += currentContentHeight;
            }
        }

        private PdfFlowContentCollection content;
    }

}
