/*
 * Represents one folder of a portfolio folder tree, backed by a COS dictionary whose keys hold its
 * name, description, dates, ID, parent link, attributes and thumbnail. Loading a folder from a
 * dictionary also builds its Folders collection, which reads the child chain and loads each child
 * folder the same way, so one constructor call loads a whole subtree. GetMaxId, AssignIds and
 * FindFolder walk that tree in the same depth-first order: the folder itself first, then each
 * child in collection order.
 */
using System;
using System.Runtime;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Pcl;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Portfolios
{
    public class PdfPortfolioFolder
    {
        private PdfCosDictionary dictionary;
        private PdfPortfolioFolder parent;
        private PdfPortfolioFolderCollection folders;
        private PdfPortfolioItemAttributes portfolioAttributes;
        private PdfImage thumbnail;

        /// <summary>
        /// The internal constructor runs first and builds the Folders collection from the new
        /// dictionary; the Type and both dates are set only afterwards.
        /// </summary>
        public PdfPortfolioFolder() : this(new PdfCosDictionaryContainer())
        {
            dictionary[PdfNames.Type] = PdfNames.Folder;

            CreationDate = System.DateTime.Now;
            ModifyDate = System.DateTime.Now;
        }

        public PdfPortfolioFolder(string name) : this()
        {
            Name = name;
        }

        /// <summary>
        /// Parent is left null here; folders loaded this way get no Parent unless a caller sets it.
        /// </summary>
        internal PdfPortfolioFolder(PdfCosDictionary dictionary)
        {
            this.dictionary = dictionary;

            folders = new PdfPortfolioFolderCollection(this);
        }

        internal PdfCosDictionary Dictionary
        {
            get { return dictionary; }

            set { dictionary = value; }
        }

        internal int Id
        {
            get
            {
                // A folder without an /ID entry reports -1, which GetMaxId and FindFolder treat
                // like any other value.
                return dictionary.GetKeyValueAsInteger("/ID", -1);
            }

            set
            {
                dictionary[PdfNames.ID] = new PdfCosNumber(value);
            }
        }


        public string Name
        {
            get
            {
                return dictionary.GetKeyValueAsString("/Name", "");
            }

            set
            {
                // Null and empty names are both rejected with ArgumentNullException, yet the
                // getter still returns an empty string when the key is absent.
                if (string.IsNullOrEmpty(value))
                {
                    throw new System.ArgumentNullException("Name");
                }

                dictionary[PdfNames.Name] = new PdfCosString(value);
            }
        }

        public string Description
        {
            get
            {
                return dictionary.GetKeyValueAsString("/Desc", "");
            }

            set
            {
                // A null description stores null under the Desc key instead of a string.
                if (value != null)
                {
                    dictionary[PdfNames.Desc] = new PdfCosString(value);
                }
                else
                {
                    dictionary[PdfNames.Desc] = null;
                }
            }
        }

        public System.DateTime CreationDate
        {
            get
            {
                System.DateTime creationDate = System.DateTime.MinValue;

                // An absent /CreationDate reads as an empty string and is reported as
                // DateTime.MinValue instead of being parsed; ModifyDate below works the same way
                // with /ModDate.
                string pdfCreationDate = dictionary.GetKeyValueAsString("/CreationDate", "");
                if (pdfCreationDate != "")
                {
                    creationDate = PdfStringConverter.ParsePdfDate(pdfCreationDate);
                }

                return creationDate;
            }

            set
            {
                // The DateTime is stored as the string produced by
                // PdfStringConverter.FormatPdfDate, which the getter reads back through
                // ParsePdfDate.
                dictionary[PdfNames.CreationDate] = new PdfCosString(PdfStringConverter.FormatPdfDate(value));
            }
        }

        public System.DateTime ModifyDate
        {
            get
            {
                System.DateTime modifyDate = System.DateTime.MinValue;

                string pdfModifyDate = dictionary.GetKeyValueAsString("/ModDate", "");
                if (pdfModifyDate != "")
                {
                    modifyDate = PdfStringConverter.ParsePdfDate(pdfModifyDate);
                }

                return modifyDate;
            }

            set
            {
                dictionary[PdfNames.ModDate] = new PdfCosString(PdfStringConverter.FormatPdfDate(value));
            }
        }

        public PdfPortfolioFolder Parent
        {
            get { return parent; }

            internal set
            {
                // Reassigning the same parent does nothing; otherwise the parent's dictionary is
                // stored under the Parent key, or null when detached. PdfPortfolioFolderCollection
                // calls this setter when folders are inserted, replaced or removed.
                if (value != parent)
                {
                    parent = value;

                    if (parent != null)
                    {
                        dictionary[PdfNames.Parent] = parent.Dictionary;
                    }
                    else
                    {
                        dictionary[PdfNames.Parent] = null;
                    }
                }
            }
        }

        public PdfPortfolioFolderCollection Folders
        {
            get { return folders; }
        }

        public PdfPortfolioItemAttributes PortfolioAttributes
        {
            get { return portfolioAttributes; }
            set
            {
                if (portfolioAttributes != value)
                {
                    portfolioAttributes = value;
                    if (portfolioAttributes != null)
                    {
                        dictionary[PdfNames.CI] = portfolioAttributes.Dictionary;
                    }
                    else
                    {
                        dictionary[PdfNames.CI] = null;
                    }
                }
            }
        }

        public PdfImage Thumbnail
        {
            get { return thumbnail; }

            set
            {
                if (thumbnail != value)
                {
                    thumbnail = value;
                    if (thumbnail != null)
                    {
                        dictionary[PdfNames.Thumb] = thumbnail.CosStream;
                    }
                    else
                    {
                        dictionary[PdfNames.Thumb] = null;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the largest Id in this subtree, or -1 when no folder has one; for example, a
        /// root without an ID whose only children hold 3 and 7 gives 7.
        /// </summary>
        internal int GetMaxId()
        {
            int value = -1; // Not Found

            if (value < Id)
            {
                value = Id;
            }

            for (int cursor = 0; cursor < folders.Count; cursor++)
            {
                int index = folders[cursor].GetMaxId();

                if (value < index)
                {
                    value = index;
                }
            }

            return value;
        }

        /// <summary>
        /// Numbers the subtree in pre-order from nextId and leaves nextId one past the last number
        /// used: starting at 1, a root with children A and B, where A has one child, gives root 1,
        /// A 2, A's child 3, B 4, and nextId ends at 5.
        /// </summary>
        internal void AssignIds(ref int nextId)
        {
            Id = nextId++;

            for (int cursor = 0; cursor < folders.Count; cursor++)
            {
                folders[cursor].AssignIds(ref nextId);
            }
        }

        /// <summary>
        /// Depth-first search returning the first folder in pre-order whose Id equals id, or null;
        /// since folders without an ID read as -1, searching for -1 returns the first such folder.
        /// </summary>
        internal PdfPortfolioFolder FindFolder(int id)
        {
            PdfPortfolioFolder folder = null;

            if (Id == id)
            {
                folder = this;
            }
            else
            {
                for (int cursor = 0; cursor < folders.Count; cursor++)
                {
                    folder = folders[cursor].FindFolder(id);

                    if (folder != null)
                    {
                        break;
                    }
                }
            }

            return folder;
        }
    }
}
