using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Mivoza.Pdf;
using Mivoza.Pdf.Actions;
using Mivoza.Pdf.Core.Security;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.FormattedContent;
using Mivoza.Pdf.Destinations;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.FlowDocument
{
    /// <summary>
    /// Lays content out top to bottom on pages of an inner fixed document, opening a new page
    /// whenever content does not fit. Headings are collected so an outline and contents page can be
    /// built afterwards.
    /// </summary>
    public class PdfFlowDocument : PdfDocument
    {
        /// <summary>
        /// Layout results from Layout: None means nothing fit on this page, Partial means
        /// some fit and the rest continues on the next page, Full means everything was placed.
        /// </summary>
        private const int LayoutResultNone = -1;
        private const int LayoutResultPartial = 0;
        private const int LayoutResultFull = 1;

        PdfFixedDocument _fixedDocument;
        PdfFlowDocumentDefaults _documentDefaults;

        PdfFlowPageDefaults _pageDefaults;

        PdfPage _currentPage;

        bool _pageClosed;
        /// <summary>
        /// Vertical position, measured from the top of the page, where the next content starts.
        /// </summary>
        double _currentContentLocation;

        List<PdfFlowHeadingContent> _headings;

        private double CurrentContentWidth
        {
            get
            {
                return _currentPage.Width - _pageDefaults.Margins.Left - _pageDefaults.Margins.Right;
            }
        }

        private double CurrentContentHeight
        {
            get
            {
                // Remaining height from the current position down to the bottom margin; for
                // example a page 842 high with the position at 100 and a bottom margin of 50
                // leaves 692.
                return _currentPage.Height - _currentContentLocation - _pageDefaults.Margins.Bottom;
            }
        }

        /// <summary>
        /// Inserts a fresh page at pageIndex, applies per-page defaults and a PageCreated handler's
        /// changes, then draws headers and footers. Each page gets its own copy of the defaults, so
        /// a handler's changes to them affect only this page.
        /// </summary>
        private void AddNewPage(int pageIndex)
        {
            // A new copy per page keeps edits made in PageCreated or by footer drawing from
            // leaking into the document defaults.
            _pageDefaults = new PdfFlowPageDefaults(_documentDefaults.PageDefaults);

            _currentPage = new PdfPage();

            _fixedDocument.Pages.Insert(pageIndex, _currentPage);

            _currentPage.Width = _pageDefaults.Width;
            _currentPage.Height = _pageDefaults.Height;
            _currentPage.Rotation = _pageDefaults.Rotation;

            if (this.PageCreated != null)
            {
                // Remember the page's size and rotation so it can be detected whether the handler
                // set them on the page directly.
                double pw = _currentPage.Width;
                double ph = _currentPage.Height;
                int pr = _currentPage.Rotation;

                PdfFlowPageCreatedEventArgs eventArgs = new PdfFlowPageCreatedEventArgs(_currentPage, _pageDefaults);

                PageCreated(this, eventArgs);

                // If the handler left the page value untouched, take the value from the defaults
                // instead, since the handler may have edited the defaults; a value set directly on
                // the page wins.
                if (pw == _currentPage.Width)
                {
                    _currentPage.Width = _pageDefaults.Width;
                }

                if (ph == _currentPage.Height)
                {
                    _currentPage.Height = _pageDefaults.Height;
                }

                if (pr == _currentPage.Rotation)
                {
                    _currentPage.Rotation = _pageDefaults.Rotation;
                }
            }

            // Content starts at the top margin read after the event, so a margin changed by the
            // handler takes effect.
            _currentContentLocation = _pageDefaults.Margins.Top;

            //prepare to consider the current page as opened 
            _pageClosed = false;

            //draw headers/footers, if any defined
            DrawHeadersFooters(_currentPage);
        }

        /// <summary>
        /// Marks the page finished, lets PageCompleted draw on it, then compresses its graphics;
        /// nothing should be drawn to the page after this.
        /// </summary>
        private void ClosePage()
        {
            //set flag indicating that the page is complete
            _pageClosed = true;

            //this event could be used to draw page shading, background, margins, or page number
            if (this.PageCompleted != null)
            {
                PdfFlowPageEventArgs eventArgs = new PdfFlowPageEventArgs(_currentPage);

                PageCompleted(this, eventArgs);
            }
            _currentPage.Graphics.CompressAndClose();
        }

        /// <summary>
        /// Page index 0 is the first page; odd zero-based indexes are the even page numbers (index
        /// 1 is page 2).
        /// </summary>
        private void DrawHeadersFooters(PdfPage page)
        {
            bool isFirstPage = _fixedDocument.Pages.IndexOf(page) == 0;
            bool isEven = _fixedDocument.Pages.IndexOf(page) % 2 == 1;

            //draw footer
            PdfFlowDocumentHeadersFooters headersFooters = this.HeadersFooters;

            PdfFlowDocumentFooter footer = headersFooters.GetFooter(isFirstPage, isEven);
            if (footer != null)
            {
                // The footer is laid out against its own bottom margin, so the page margin is
                // swapped out temporarily and restored afterwards.
                var documentMarginBottom = _pageDefaults.Margins.Bottom;
                _pageDefaults.Margins.Bottom = footer.BottomMargin;

                //calculate footer height
                double footerHeight = 0;
                for (int i = 0; i < footer.Content.Count; i++)
                {
                    footerHeight += footer.Content[i].GetContentHeight(this.CurrentContentWidth);
                }

                // Places the footer so its content ends just above its bottom margin; the extra
                // 0.2 leaves a little slack so the measured height still fits. Example: height
                // 842, footer margin 20, footer height 30 gives a start at 791.8.
                _currentContentLocation = page.Height - footer.BottomMargin - footerHeight - 0.2;

                for (int i = 0; i < footer.Content.Count; i++)
                {
                    this.AddContent(footer.Content[i]);
                }

                _pageDefaults.Margins.Bottom = documentMarginBottom;
                // After the footer, content starts again at the top margin; the header, if any,
                // may push this down further.
                _currentContentLocation = _pageDefaults.Margins.Top;
            }

            //draw header
            PdfFlowDocumentHeader header = headersFooters.GetHeader(isFirstPage, isEven);
            if (header != null)
            {
                _currentContentLocation = header.TopMargin;

                for (int i = 0; i < header.Content.Count; i++)
                {
                    this.AddContent(header.Content[i]);
                }

                // Body content never starts above the top margin, even when the header ends
                // higher.
                if (_currentContentLocation < _pageDefaults.Margins.Top)
                {
                    _currentContentLocation = _pageDefaults.Margins.Top;
                }
            }
        }

        /// <summary>
        /// Builds the automatic number of a heading from earlier headings and prefixes it to the
        /// heading's first text block. The heading has already been added to _headings, so the
        /// search starts at Count - 2 to skip it.
        /// </summary>
        private void UpdateHeadingProperties(PdfFlowHeadingContent heading)
        {
            //if latest heading is the same type as current heading, merge
            int index = 0;
            bool isSameHeading = false;
            bool isNewSectionHeading = false;

            for (index = _headings.Count - 2; index >= 0; index--)
            {
                // Only an earlier numbered heading on the same level continues the count;
                // unnumbered ones on that level are skipped.
                if (_headings[index].Level == heading.Level)
                {
                    if (_headings[index].AutoNumber)
                    {
                        isSameHeading = true;
                        break;
                    }
                }
                else if (_headings[index].Level < heading.Level)
                {
                    //we have found a higher level of the heading 
                    //that will possibly inherit the _id values
                    isNewSectionHeading = true;
                    break;
                }
            }

            // One counter per level, so a level 3 heading has three numbers.
            heading.NumberingLevels = new int[heading.Level];

            if (isNewSectionHeading || isSameHeading)
            {
                // Copies the parent's or sibling's counters; a parent has fewer levels, so the
                // rest of the array stays to be filled.
                Array.Copy(_headings[index].NumberingLevels, heading.NumberingLevels, _headings[index].NumberingLevels.Length);

                if (isNewSectionHeading)
                {
                    //fill in _id values for new heading levels not 
                    //present in the previously added sibling heading

                    //number of elements to fill --> _id.Length - _headings[i]._id.Length
                    index = _headings[index].NumberingLevels.Length;
                    // Levels below the parent start at 1; for example, after parent 2.3, a level 3
                    // heading becomes 2.3.1.
                    for (; index < heading.NumberingLevels.Length; index++)
                    {
                        heading.NumberingLevels[index] = 1;
                    }
                }
                else
                {
                    //IsSameHeading
                    heading.NumberingLevels[heading.Level - 1]++;
                }
            }
            else
            {
                //no previous related heading was found, prepare to use new _id
                for (index = 0; index < heading.NumberingLevels.Length; index++)
                {
                    heading.NumberingLevels[index] = 1;
                }
            }

            //insert heading _id string into main paragraph text box
            PdfFormattedTextBlock backupTextBox = new PdfFormattedTextBlock(heading.FormattedContent.Paragraphs[0].Blocks[0] as PdfFormattedTextBlock);

            backupTextBox.Text = heading.NumberingPrefix + " ";

            heading.FormattedContent.Paragraphs[0].Blocks.Insert(0, backupTextBox);
        }
        
        /// <summary>
        /// Adds one outline item per heading up to the configured level, or for all headings when
        /// that level is 0, nesting each under its parent's item.
        /// </summary>
        private void GenerateDocumentOutline(PdfFlowDocumentTOCSettings tocSettings)
        {
            Dictionary<PdfFlowHeadingContent, PdfOutlineItem> parentHeadings =
                new Dictionary<PdfFlowHeadingContent, PdfOutlineItem>();

            PdfOutlineItemCollection currentItems = null;

            for (int i = 0; i < _headings.Count; i++)
            {
                if (_headings[i].Level <= tocSettings.MaxHeadingLevelForDocumentOutline || tocSettings.MaxHeadingLevelForDocumentOutline == 0)
                {
                    currentItems = this._fixedDocument.Outline;

                    PdfOutlineItem item = new PdfOutlineItem();
                    item.Title = _headings[i].ToString();
                    item.Destination = new PdfNamedDestination() { Name = _headings[i].HeadingDestinationName };

                    if (_headings[i].ParentHeading != null)
                    {
                        // The parent must already have an entry; a parent deeper than the maximum
                        // level would have none and this lookup would throw.
                        PdfOutlineItem itemAux = parentHeadings[_headings[i].ParentHeading];
                        currentItems = itemAux.Items;
                    }

                    //add outline entry
                    currentItems.Add(item);
                    parentHeadings[_headings[i]] = item;
                }
            }

            parentHeadings.Clear();
        }

        /// <summary>
        /// Lays the contents out twice: first to learn how many pages it fills, then again at its
        /// final place with page numbers shifted by that count. The page state is saved and
        /// restored so later AddContent calls continue where they were.
        /// </summary>
        private void GenerateContentsPage(PdfFlowDocumentTOCSettings tocSettings)
        {
            PdfPage originalCurrentPage = _currentPage;
            PdfFlowPageDefaults originalPageDefaults = _pageDefaults;
            double originalCurrentContentLocation = _currentContentLocation;
            bool originalPageClosed = _pageClosed;

            if (_headings.Count > 0)
            {
                //count actual tables of content pages 
                int tocStartPage = this._fixedDocument.Pages.Count;

                //page configuration
                this.AddNewPage(this._fixedDocument.Pages.Count);

                PdfFormattedContent tocFormattedContent = new PdfFormattedContent();

                //generate contents as textbox
                for (int i = 0; i < _headings.Count; i++)
                {
                    if (_headings[i].Level <= tocSettings.MaxHeadingLevelForContentsPage || tocSettings.MaxHeadingLevelForContentsPage == 0)
                    {
                        PdfFormattedTextBlock tocContentsTextBox = new PdfFormattedTextBlock(_headings[i].FormattedContent.ToString(), tocSettings.ContentsTextFont);
                        tocContentsTextBox.TextColor = tocSettings.ContentsTextColor;

                        // Page numbers in this trial pass only size the layout; the final numbers
                        // are computed in the second pass.
                        string pageIndex = string.Format("{0}", this._fixedDocument.Pages.IndexOf(_headings[i].HeadingPage) + 1);
                        // A caller-supplied page label for the heading's page replaces the
                        // computed number.
                        if (tocSettings.ContentsPageNumbers != null && tocSettings.ContentsPageNumbers.ContainsKey(_headings[i].HeadingPage))
                        {
                            pageIndex = tocSettings.ContentsPageNumbers[_headings[i].HeadingPage];
                        }

                        DelimitedTextBlock tocContentsPageNumber = new DelimitedTextBlock(pageIndex, tocSettings.ContentsTextFont);
                        tocContentsPageNumber.TextColor = tocSettings.ContentsTextColor;
                        tocContentsPageNumber.WordsDelimeter = tocSettings.ContentsEntryFiller;

                        PdfFormattedParagraph tocEntryParagraph = new PdfFormattedParagraph();

                        tocEntryParagraph.Blocks.Add(tocContentsTextBox);
                        tocEntryParagraph.Blocks.Add(tocContentsPageNumber);

                        tocEntryParagraph.LeftIndentation = (_headings[i].Level - 1) * tocSettings.ContentsHeadingIndent;
                        tocEntryParagraph.SpacingAfter = 3;

                        tocFormattedContent.Paragraphs.Add(tocEntryParagraph);
                    }
                }

                if (tocSettings.ContentsTitle != null)
                {
                    this.AddContent(tocSettings.ContentsTitle);
                }

                PdfFlowTextContent tableOfContents = new PdfFlowTextContent(tocFormattedContent);
                this.AddContent(tableOfContents);

                //close page, to create new toc pages
                ClosePage();

                // Number of pages the contents needs, used to shift heading page numbers in the
                // second pass.
                int currentTocPageCount = this._fixedDocument.Pages.Count;
                int generatedTocPageCount = currentTocPageCount - tocStartPage;

                //the page count is known now,
                //remove the temporary table of contents pages created previously
                while (tocStartPage < this._fixedDocument.Pages.Count)
                {
                    this._fixedDocument.Pages.RemoveAt(tocStartPage);
                }

                //get the toc page index and adjust it accordingly
                int pagePosition = tocSettings.ContentsPagePosition;
                // A position that is negative or past the end puts the contents at the end of the
                // document.
                if (tocSettings.ContentsPagePosition < 0 || tocSettings.ContentsPagePosition >= this._fixedDocument.Pages.Count)
                {
                    pagePosition = this._fixedDocument.Pages.Count;
                }

                this.AddNewPage(pagePosition);

                tocFormattedContent = new PdfFormattedContent();

                //generate contents as textbox
                for (int i = 0; i < _headings.Count; i++)
                {
                    if (_headings[i].Level <= tocSettings.MaxHeadingLevelForContentsPage || tocSettings.MaxHeadingLevelForContentsPage == 0)
                    {
                        PdfNamedDestination headingDestination = new PdfNamedDestination() { Name = _headings[i].HeadingDestinationName };
                        PdfGoToAction headingLinkAction = new PdfGoToAction() { Destination = headingDestination };

                        PdfFormattedTextBlock tocContentsTextBox = new PdfFormattedTextBlock(_headings[i].FormattedContent.ToString(), tocSettings.ContentsTextFont);

                        tocContentsTextBox.TextColor = tocSettings.ContentsTextColor;
                        tocContentsTextBox.Action = headingLinkAction;

                        int tocPageIndex = this._fixedDocument.Pages.IndexOf(_headings[i].HeadingPage);

                        //adjust index if new document pages were 
                        //inserted at an index lower than the current heading page
                        if (tocPageIndex > pagePosition)
                        {
                            tocPageIndex += generatedTocPageCount;
                        }
                        else
                        {
                            tocPageIndex += 1;
                        }

                        string pageIndex = string.Format("{0}", tocPageIndex);
                        if (tocSettings.ContentsPageNumbers != null && tocSettings.ContentsPageNumbers.ContainsKey(_headings[i].HeadingPage))
                        {
                            pageIndex = tocSettings.ContentsPageNumbers[_headings[i].HeadingPage];
                        }

                        DelimitedTextBlock tocContentsPageNumber = new DelimitedTextBlock(pageIndex, tocSettings.ContentsTextFont);
                        tocContentsPageNumber.TextColor = tocSettings.ContentsTextColor;
                        tocContentsPageNumber.WordsDelimeter = tocSettings.ContentsEntryFiller;
                        tocContentsPageNumber.Action = headingLinkAction;

                        PdfFormattedParagraph tocEntryParagraph = new PdfFormattedParagraph();

                        tocEntryParagraph.Blocks.Add(tocContentsTextBox);
                        tocEntryParagraph.Blocks.Add(tocContentsPageNumber);

                        tocEntryParagraph.LeftIndentation = (_headings[i].Level - 1) * tocSettings.ContentsHeadingIndent;
                        tocEntryParagraph.SpacingAfter = 3;

                        tocFormattedContent.Paragraphs.Add(tocEntryParagraph);
                    }
                }

                if (tocSettings.ContentsTitle != null)
                {
                    this.AddContent(tocSettings.ContentsTitle);
                }

                tableOfContents = new PdfFlowTextContent(tocFormattedContent);
                this.AddContent(tableOfContents);

                //close newly created table of contents page
                ClosePage();
            }

            // Restores the state so further content goes to the page that was current before the
            // contents were built.
            _currentPage = originalCurrentPage;
            _pageDefaults = originalPageDefaults;
            _currentContentLocation = originalCurrentContentLocation;
            _pageClosed = originalPageClosed;
        }

        public PdfFlowDocument() : this(new PdfFlowDocumentDefaults()) { }

        /// <summary>
        /// The given defaults are kept by reference, so later changes to them affect pages created
        /// afterwards.
        /// </summary>
        public PdfFlowDocument(PdfFlowDocumentDefaults documentDefaults)
        {
            if (documentDefaults == null)
            {
                throw new System.ArgumentNullException("documentDefaults cannot be null");
            }
            _documentDefaults = documentDefaults;

            _fixedDocument = new PdfFixedDocument();
            _pageDefaults = new PdfFlowPageDefaults(documentDefaults.PageDefaults);

            _headings = new List<PdfFlowHeadingContent>();

            // No page is open yet, so there is none to close.
            _pageClosed = true;

            _headersFooters = new PdfFlowDocumentHeadersFooters();
        }

        public event EventHandler<PdfFlowPageCreatedEventArgs> PageCreated;

        public event EventHandler<PdfFlowPageEventArgs> PageCompleted;

        public event EventHandler<PdfFlowContentDrawEventArgs> BeforeContentDraw;

        public event EventHandler<PdfFlowContentDrawEventArgs> AfterContentDraw;

        public PdfVersion PdfVersion
        {
            get
            {
                return _fixedDocument.PdfVersion;
            }
            set
            {
                _fixedDocument.PdfVersion = value;
            }
        }

        public PdfVersionExtension VersionExtension
        {
            get
            {
                return _fixedDocument.VersionExtension;
            }
            set
            {
                _fixedDocument.VersionExtension = value;
            }
        }

        public PdfOutlineItemCollection Outline
        {
            get
            {
                return _fixedDocument.Outline;
            }
        }

        public PdfJavaScriptBlockCollection JavaScriptBlocks
        {
            get
            {
                return _fixedDocument.JavaScriptBlocks;
            }
        }

        public PdfDocumentFileAttachmentCollection FileAttachments
        {
            get
            {
                return _fixedDocument.FileAttachments;
            }
        }

        /// <summary>
        /// Gets or sets output intent collection.
        /// </summary>
        public PdfOutputIntentCollection OutputIntents
        {
            get
            {
                return _fixedDocument.OutputIntents;
            }

            set
            {
                _fixedDocument.OutputIntents = value;
            }
        }

        /// <summary>
        /// Gets page labeling range collection.
        /// </summary>
        public PdfPageLabelingRangeCollection PageLabelingRanges
        {
            get
            {
                return _fixedDocument.PageLabelingRanges;
            }
        }

        /// <summary>
        /// Gets or sets document xmp metadata.
        /// </summary>
        public PdfXmpMetadata XmpMetadata
        {
            get
            {
                return _fixedDocument.XmpMetadata;
            }
            set
            {
                _fixedDocument.XmpMetadata = value;
            }
        }

        /// <summary>
        /// Triggered when document is open.
        /// </summary>
        public PdfAction OpenAction
        {
            get
            {
                return _fixedDocument.OpenAction;
            }
            set
            {
                _fixedDocument.OpenAction = value;
            }
        }

        /// <summary>
        /// Triggered before document is closed.
        /// </summary>
        public PdfJavaScriptAction BeforeCloseAction
        {
            get
            {
                return _fixedDocument.BeforeCloseAction;
            }
            set
            {
                _fixedDocument.BeforeCloseAction = value;
            }
        }

        /// <summary>
        /// Triggered before document is saved.
        /// </summary>
        public PdfJavaScriptAction BeforeSaveAction
        {
            get
            {
                return _fixedDocument.BeforeSaveAction;
            }
            set
            {
                _fixedDocument.BeforeSaveAction = value;
            }
        }

        /// <summary>
        /// Triggered after document has been saved.
        /// </summary>
        public PdfJavaScriptAction AfterSaveAction
        {
            get
            {
                return _fixedDocument.AfterSaveAction;
            }
            set
            {
                _fixedDocument.AfterSaveAction = value;
            }
        }

        /// <summary>
        /// Triggered before document is printed.
        /// </summary>
        public PdfJavaScriptAction BeforePrintAction
        {
            get
            {
                return _fixedDocument.BeforePrintAction;
            }
            set
            {
                _fixedDocument.BeforePrintAction = value;
            }
        }

        /// <summary>
        /// Triggered after document has been printed.
        /// </summary>
        public PdfJavaScriptAction AfterPrintAction
        {
            get
            {
                return _fixedDocument.AfterPrintAction;
            }
            set
            {
                _fixedDocument.AfterPrintAction = value;
            }
        }

        /// <summary>
        /// Gets or sets document information dictionary.
        /// </summary>
        public PdfDocumentInformation DocumentInformation
        {
            get
            {
                return _fixedDocument.DocumentInformation;
            }
            set
            {
                _fixedDocument.DocumentInformation = value;
            }
        }

        /// <summary>
        /// Gets or sets document viewer preferences dictionary.
        /// </summary>
        public PdfViewerPreferences ViewerPreferences
        {
            get
            {
                return _fixedDocument.ViewerPreferences;
            }
            set
            {
                _fixedDocument.ViewerPreferences = value;
            }
        }

        /// <summary>
        /// Gets or sets display when document is opened.
        /// </summary>
        public PdfDisplayMode DisplayMode
        {
            get
            {
                return _fixedDocument.DisplayMode;
            }
            set
            {
                _fixedDocument.DisplayMode = value;
            }
        }

        /// <summary>
        /// Gets or sets page layout navigation when document is opened.
        /// </summary>
        public PdfPageLayout PageLayout
        {
            get
            {
                return _fixedDocument.PageLayout;
            }
            set
            {
                _fixedDocument.PageLayout = value;
            }
        }

        private PdfFlowDocumentHeadersFooters _headersFooters;

        /// <summary>
        /// Gets document headers and footers.
        /// </summary>
        public PdfFlowDocumentHeadersFooters HeadersFooters
        {
            get
            {
                return _headersFooters;
            }
        }

        /// <summary>
        /// Returns available content space.
        /// </summary>
        /// <returns>Available content space.</returns>
        public PdfSize GetAvailableSpace()
        {
            return new PdfSize(this.CurrentContentWidth, this.CurrentContentHeight);
        }

        /// <summary>
        /// Adds further content to the current PDF documet stream.
        /// </summary>
        /// <param name="flowContent">Flow content to add.</param>
        public void AddContent(PdfFlowContent flowContent)
        {
            if (flowContent == null)
            {
                throw new ArgumentNullException("flowContent");
            }

            // Opens the first page on demand, and again after CloseCurrentPage.
            if (_currentPage == null)
            {
                this.AddNewPage(_fixedDocument.Pages.Count);
            }

            PdfFlowHeadingContent heading = flowContent as PdfFlowHeadingContent;

            if (heading != null)
            {
                //update heading creator to use the heading parent when applicable
                //and other heading properties such as _id numbering
                for (int i = _headings.Count - 1; i >= 0; i--)
                {
                    // The nearest earlier heading with a lower level becomes this heading's parent
                    // for the outline.
                    if (_headings[i].Level < heading.Level)
                    {
                        heading.ParentHeading = _headings[i];
                        break;
                    }
                }

                _headings.Add(heading);
                // Names are HC followed by the one-based heading count, so they are unique within
                // this document.
                heading.HeadingDestinationName = "HC" + _headings.Count.ToString();

                //prepare for _id stamping
                if (heading.AutoNumber)
                {
                    this.UpdateHeadingProperties(heading);
                }

                // Lays out a copy so the stored heading stays as it was for the outline and
                // contents page.
                var flowContentCopy = new PdfFlowHeadingContent(heading);
                flowContent = flowContentCopy;
            }

            bool namedDestinationAdded = false;
            bool titleDestinationAdded = false;

            int result = 0;
            double contentHeight = 0;

            PdfVisualRectangle[] boundBoxes = new PdfVisualRectangle[3] { new PdfVisualRectangle(), new PdfVisualRectangle(), new PdfVisualRectangle() };

            flowContent.ResetLayout();

            // Repeats until the content fits fully, closing the page and continuing on a new page
            // after each partial or empty result.
            do
            {
                result = flowContent.Layout(_pageDefaults.Margins.Left, _currentContentLocation, this.CurrentContentWidth, this.CurrentContentHeight, boundBoxes, ref contentHeight);

                if (result == LayoutResultPartial || result == LayoutResultFull)
                {
                    //if page destination name is defined associate an actual pdf destination to collection
                    if (!namedDestinationAdded && flowContent.DestinationName != null && flowContent.DestinationName.Trim() != "")
                    {
                        namedDestinationAdded = true;

                        PdfPageDirectDestination tempDestination = new PdfPageDirectDestination() { Page = _currentPage, ZoomMode = PdfDestinationZoomMode.XYZ, Left = 0, Top = _currentContentLocation, Zoom = 0 };
                        PdfNamedDestination tempNamedDestination = new PdfNamedDestination() { Name = flowContent.DestinationName, Destination = tempDestination };

                        //add named destination to collection so it can be referenced when writing actions
                        _fixedDocument.NamedDestinations.Add(tempNamedDestination);

                    }

                    //if header destination name is defined associate an actual pdf destination to collection
                    if (!titleDestinationAdded && heading != null)
                    {
                        titleDestinationAdded = true;

                        // The page of the heading's first part is the page shown in the contents.
                        heading.HeadingPage = _currentPage;

                        PdfPageDirectDestination tempDestination = new PdfPageDirectDestination() { Page = _currentPage, ZoomMode = PdfDestinationZoomMode.XYZ, Left = 0, Top = _currentContentLocation, Zoom = 0 };
                        PdfNamedDestination tempNamedDestination = new PdfNamedDestination() { Name = heading.HeadingDestinationName, Destination = tempDestination };

                        //add named destination to collection to be used when building document outline
                        _fixedDocument.NamedDestinations.Add(tempNamedDestination);
                    }

                    //this event could be used to draw content outer/inner shading lines, or other stuff
                    //after page content has been laid out
                    if (this.BeforeContentDraw != null)
                    {
                        PdfFlowContentDrawEventArgs eventArgs = new PdfFlowContentDrawEventArgs(_currentPage, flowContent);
                        // Copies are handed out so handler changes do not alter the bounds used
                        // for drawing.
                        eventArgs.ContentBounds = new PdfVisualRectangle(boundBoxes[0]);
                        eventArgs.ContentInnerBounds = new PdfVisualRectangle(boundBoxes[1]);
                        eventArgs.ContentOuterBounds = new PdfVisualRectangle(boundBoxes[2]);

                        this.BeforeContentDraw(this, eventArgs);
                    }

                    //draw content to page graphics
                    flowContent.Draw(_currentPage.Graphics, _pageDefaults.Margins.Left, _currentContentLocation, this.CurrentContentWidth, this.CurrentContentHeight, boundBoxes);

                    //this event could be used to draw content placeholders or other elements
                    //after page content has been laid out
                    if (this.AfterContentDraw != null)
                    {
                        PdfFlowContentDrawEventArgs eventArgs = new PdfFlowContentDrawEventArgs(_currentPage, flowContent);
                        eventArgs.ContentBounds = boundBoxes[0];
                        eventArgs.ContentInnerBounds = boundBoxes[1];
                        eventArgs.ContentOuterBounds = boundBoxes[2];

                        this.AfterContentDraw(this, eventArgs);
                    }

                    _currentContentLocation += contentHeight;
                }

                if (result == LayoutResultPartial || result == LayoutResultNone)
                {
                    ClosePage();
                    // The next page goes right after the current one, which need not be the last
                    // page.
                    AddNewPage(_fixedDocument.Pages.IndexOf(_currentPage) + 1);
                }
            }
            while (result != LayoutResultFull);
        }

        /// <summary>
        /// Closes the current page so that no more content can be added to it.
        /// </summary>
        public void CloseCurrentPage()
        {
            if (!_pageClosed)
            {
                ClosePage();
            }

            //set internal page defaults to null
            _currentPage = null;
        }

        /// <summary>
        /// Starts a new page with the current document's default settings.
        /// </summary>
        public void StartNewPage()
        {
            if (!_pageClosed)
            {
                ClosePage();
            }

            //add new page right after the last current page index
            this.AddNewPage(_fixedDocument.Pages.Count);
        }

        public PdfFixedDocument GetFixedDocument()
        {
            return _fixedDocument;
        }

        /// <summary>
        /// Generates a document's table of contents with which to create live links to the headings
        /// that are added to a document and their actual page locations as specified by the table of 
        /// contents settings. The table of contents is generated by placing a contents heading as a page 
        /// title, under which subheadings and their corresponding page numbers are inserted.
        /// </summary>
        public void GenerateTableOfContents()
        {
            GenerateTableOfContents(new PdfFlowDocumentTOCSettings());
        }

        /// <summary>
        /// Generates a document's table of contents with which to create live links to the headings
        /// that are added to the document and their actual page locations as specified by the given 
        /// table of contents settings. The table of contents is generated by placing a contents heading 
        /// as a page title, under which subheadings and their corresponding page numbers are inserted.
        /// </summary>
        /// <param name="tocSettings">Table of contents settings.</param>
        public void GenerateTableOfContents(PdfFlowDocumentTOCSettings tocSettings)
        {
            if (tocSettings == null)
            {
                throw new ArgumentNullException("tocSettings");
            }

            if (tocSettings.GenerateDocumentOutline)
            {
                GenerateDocumentOutline(tocSettings);
            }

            if (tocSettings.GenerateContentsPage)
            {
                GenerateContentsPage(tocSettings);
            }
        }

        /// <summary>
        /// Closes the last open page first so PageCompleted runs for it before saving.
        /// </summary>
        public override void Save(Stream stream, PdfSecurityHandler securityHandler)
        {
            if (!_pageClosed)
            {
                ClosePage();
            }

            _fixedDocument.Save(stream, securityHandler);
        }
    }
}
