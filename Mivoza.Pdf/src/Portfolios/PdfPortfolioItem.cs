/*
 * Wraps one embedded file of a portfolio as a file specification, whose EmbeddedFiles dictionary
 * holds a file stream. Payload, MIME type and both dates live on that stream, while the file name,
 * description and CI attributes entry live on the specification. New items build the whole chain
 * themselves, and items read from a document wrap the given dictionary and fill in any missing
 * date with the current time. The setters for payload, MIME type and dates create any missing link
 * in the chain before writing, and several setters also move the modification date.
 */
using System;
using Mivoza.Pdf;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Portfolios;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Portfolios
{
    /// <summary>
    /// An embedded file in a portfolio: data, name, MIME type, dates and custom attributes, held
    /// through its file specification.
    /// </summary>
    public class PdfPortfolioItem
    {
        /// <summary>
        /// Root of all item state: every getter except Attributes and Folder reads through this
        /// specification.
        /// </summary>
        private PdfFileSpecification fileSpecification;
        /// <summary>
        /// Starts empty in both constructors and takes a value only from the FileName setter,
        /// unless it is replaced through NameKey.
        /// </summary>
        private PdfCosString nameKey;
        /// <summary>
        /// Stays null unless the document's dictionary had a CI entry or a value is assigned.
        /// </summary>
        private PdfPortfolioItemAttributes attributes;
        private PdfPortfolioFolder folder;

        /// <summary>
        /// Builds the chain bottom-up: the stream first, then the embedded-files dictionary that
        /// holds it, then the specification that holds both.
        /// </summary>
        public PdfPortfolioItem()
        {
            EmbeddedFileStream parametersDictionary = new EmbeddedFileStream();
            EmbeddedFilesDictionary embeddedFileStream = new EmbeddedFilesDictionary();
            embeddedFileStream.FileStream = parametersDictionary;

            fileSpecification = new PdfFileSpecification();
            fileSpecification.EmbeddedFiles = embeddedFileStream;

            nameKey = new PdfCosString();

            // The clock is read once, so the creation and modification dates start out exactly
            // equal.
            System.DateTime defaultDate = System.DateTime.Now;

            CreationDate = defaultDate;
            ModifyDate = defaultDate;
        }

        /// <summary>
        /// The attributes are read from the CI entry of the given dictionary; a date that is missing
        /// is then set to the current time.
        /// </summary>
        internal PdfPortfolioItem(PdfCosDictionary dictionary)
        {
            nameKey = new PdfCosString();

            // The specification wraps the given dictionary itself, and the CI lookup below reads
            // that same dictionary.
            this.fileSpecification = new PdfFileSpecification(dictionary);

            PdfCosDictionary attributesDictionary = dictionary[PdfNames.CI] as PdfCosDictionary;
            if (attributesDictionary != null)
            {
                attributes = new PdfPortfolioItemAttributes(attributesDictionary);
            }

            // The getters return MinValue both for a missing date and for a missing stream. In the
            // second case the setter creates an empty EmbeddedFileStream, so a specification
            // without an embedded stream gains one here.
            System.DateTime defaultDate = System.DateTime.Now;

            if (CreationDate == System.DateTime.MinValue)
                CreationDate = defaultDate;
            if (ModifyDate == System.DateTime.MinValue)
                ModifyDate = defaultDate;
        }

        /// <summary>
        /// Payload is set after the parameterless constructor, so both dates are set again at that
        /// moment.
        /// </summary>
        internal PdfPortfolioItem(byte[] data) : this()
        {
            this.Payload = data;
        }

        internal PdfFileSpecification FileSpecification
        {
            get { return fileSpecification; }
            set { fileSpecification = value; }
        }

        internal PdfCosString NameKey
        {
            get { return nameKey; }
            set { nameKey = value; }
        }

        public byte[] Payload
        {
            get 
            {
                // Null also results when the stream exists but holds no data.
                byte[] stream = null;

                // Returns null instead of throwing when any object on the way is missing.
                if ((this.fileSpecification != null) && (this.fileSpecification.EmbeddedFiles != null) && (this.fileSpecification.EmbeddedFiles.FileStream != null))
                {
                    stream = this.fileSpecification.EmbeddedFiles.FileStream.Data;
                }

                return stream;
            }

            set 
            {
                // Only null is refused; an empty array is stored as it is.
                if (value == null)
                {
                    throw new ArgumentNullException("Data");
                }

                // Missing objects on the way are created, so the setter works even after the
                // specification was replaced.
                if (fileSpecification == null)
                {
                    fileSpecification = new PdfFileSpecification();
                }

                if (fileSpecification.EmbeddedFiles == null)
                {
                    fileSpecification.EmbeddedFiles = new EmbeddedFilesDictionary();
                }

                if (fileSpecification.EmbeddedFiles.FileStream == null)
                {
                    fileSpecification.EmbeddedFiles.FileStream = new EmbeddedFileStream();
                }

                fileSpecification.EmbeddedFiles.FileStream.Data = value;
                // Replacing the data sets both dates to now.
                fileSpecification.EmbeddedFiles.FileStream.CreationDate = DateTime.Now;
                fileSpecification.EmbeddedFiles.FileStream.ModificationDate = DateTime.Now;
            }
        }

        public string FileName
        {
            // Unlike the Payload getter, this does not check for a null specification.
            get { return fileSpecification.FileName; }

            set
            {
                // Name key is updated together with the file name, and only when the name changes.
                if (value != this.FileName)
                {
                    fileSpecification.FileName = value;
                    // The name key is changed in place, so whatever holds this PdfCosString sees
                    // the new name.
                    nameKey.Value = value;
                }
            }
        }

        public string MimeType
        {
            get
            {
                string mimeType = null;

                if ((this.fileSpecification != null) && (this.fileSpecification.EmbeddedFiles != null) && (this.fileSpecification.EmbeddedFiles.FileStream != null))
                {
                    // The MIME type is stored as the stream's Subtype, so null comes back when any
                    // link in the chain is missing.
                    mimeType = this.fileSpecification.EmbeddedFiles.FileStream.Subtype;
                }

                return mimeType;
            }

            set
            {
                if (fileSpecification == null)
                {
                    fileSpecification = new PdfFileSpecification();
                }

                if (fileSpecification.EmbeddedFiles == null)
                {
                    fileSpecification.EmbeddedFiles = new EmbeddedFilesDictionary();
                }

                if (fileSpecification.EmbeddedFiles.FileStream == null)
                {
                    fileSpecification.EmbeddedFiles.FileStream = new EmbeddedFileStream();
                }

                // Null is not refused here and is passed straight to the stream.
                fileSpecification.EmbeddedFiles.FileStream.Subtype = value;
                // Only the modification date moves; the creation date set earlier stays as it was.
                fileSpecification.EmbeddedFiles.FileStream.ModificationDate = DateTime.Now;
            }
        }

        public string Description
        {
            // No null check on the specification here, unlike the date and MIME getters.
            get { return fileSpecification.Description; }
            
            set
            {
                fileSpecification.Description = value;
                // Changing the description also counts as a change, so the modification date
                // moves.
                this.ModifyDate = DateTime.Now;
            }
        }

        public System.DateTime CreationDate
        {
            get
            {
                System.DateTime dateTime = System.DateTime.MinValue;

                // Missing objects give DateTime.MinValue, not an exception.
                if ((this.fileSpecification != null) && (this.fileSpecification.EmbeddedFiles != null) && (this.fileSpecification.EmbeddedFiles.FileStream != null))
                {
                    dateTime = this.fileSpecification.EmbeddedFiles.FileStream.CreationDate;
                }

                return dateTime;
            }

            set
            {
                if (fileSpecification == null)
                {
                    fileSpecification = new PdfFileSpecification();
                }

                if (fileSpecification.EmbeddedFiles == null)
                {
                    fileSpecification.EmbeddedFiles = new EmbeddedFilesDictionary();
                }

                if (fileSpecification.EmbeddedFiles.FileStream == null)
                {
                    fileSpecification.EmbeddedFiles.FileStream = new EmbeddedFileStream();
                }

                // Sets only the creation date; unlike the Payload setter, it does not touch the
                // modification date.
                fileSpecification.EmbeddedFiles.FileStream.CreationDate = value;
            }
        }

        public System.DateTime ModifyDate
        {
            get
            {
                System.DateTime dateTime = System.DateTime.MinValue;

                if ((this.fileSpecification != null) && (this.fileSpecification.EmbeddedFiles != null) && (this.fileSpecification.EmbeddedFiles.FileStream != null))
                {
                    dateTime = this.fileSpecification.EmbeddedFiles.FileStream.ModificationDate;
                }

                return dateTime;
            }

            set
            {
                if (fileSpecification == null)
                {
                    fileSpecification = new PdfFileSpecification();
                }

                if (fileSpecification.EmbeddedFiles == null)
                {
                    fileSpecification.EmbeddedFiles = new EmbeddedFilesDictionary();
                }

                if (fileSpecification.EmbeddedFiles.FileStream == null)
                {
                    fileSpecification.EmbeddedFiles.FileStream = new EmbeddedFileStream();
                }

                // Writes only this date; the Description and MimeType setters route through here
                // or set the same field directly.
                fileSpecification.EmbeddedFiles.FileStream.ModificationDate = value;
            }
        }

        public PdfPortfolioItemAttributes Attributes
        {
            get { return this.attributes; }
            set
            {
                // Compared by reference, so an equal but separate attributes object still rewrites
                // the CI entry.
                if (attributes != value)
                {
                    attributes = value;
                    if (attributes != null)
                    {
                        // Here the file specification must not be null; unlike the date and
                        // payload setters, none is created.
                        fileSpecification.Dictionary[PdfNames.CI] = attributes.Dictionary;
                    }
                    else
                    {
                        // Clearing writes a null CI entry rather than removing the key.
                        fileSpecification.Dictionary[PdfNames.CI] = null;
                    }
                }
            }
        }

        public PdfPortfolioFolder Folder
        {
            get { return folder; }
            // Only a reference; setting it does not add the item to any folder's dictionary.
            set { folder = value; }
        }
    }
}
