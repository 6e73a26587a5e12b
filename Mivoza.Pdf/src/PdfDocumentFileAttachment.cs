/*
 * Gives one embedded file attachment its data, name, MIME type, description, relationship and
 * dates on top of a file specification. Most values live on the file stream reached through the
 * specification, its embedded files dictionary and that dictionary's file stream. Getters return
 * null or DateTime.MinValue when any link of that chain is missing, and setters build the missing
 * links before writing. A separate string object mirrors the file name whenever FileName changes
 * it. Setting the payload, MIME type or description also stamps the modification date.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf
{
    /// <summary>
    /// Represents the file attachment in PDF document.
    /// </summary>
    public class PdfDocumentFileAttachment
    {
        /// <summary>
        /// Root of the chain that holds payload, subtype and dates; replacing it through
        /// Specification changes where every other property reads and writes.
        /// </summary>
        private PdfFileSpecification specification;
        /// <summary>
        /// Name object exposed as EmbeddedFileName; it starts empty and changes only through
        /// FileName's setter or by replacement.
        /// </summary>
        private PdfCosString name;

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDocumentFileAttachment"/> class.
        /// </summary>
        public PdfDocumentFileAttachment()
        {
            // Create embedded file stream.

            EmbeddedFileStream streamEntry = new EmbeddedFileStream();
            // The whole chain is built up front so the payload, MIME type and date getters find a
            // file stream on a new attachment.
            EmbeddedFilesDictionary stream = new EmbeddedFilesDictionary();

            stream.FileStream = streamEntry;
            specification = new PdfFileSpecification();
            specification.EmbeddedFiles = stream;
            // This writes /AFRelationship /Unspecified into the dictionary instead of leaving the
            // key absent.
            RelationshipToOwner = PdfFileAttachmentRelationship.Unspecified;
            name = new PdfCosString();

            // The time is read once so creation and modification dates start equal.
            DateTime time = DateTime.Now;

            CreationDate = time;
            ModifyDate = time;
        }

        internal PdfDocumentFileAttachment(PdfCosDictionary file)
        {
            // The name object is not read from the loaded dictionary; it starts empty as in the
            // default constructor.
            name = new PdfCosString();
            // When loading from an existing dictionary, the current time is used only when there
            // is no embedded entry to read the dates from.
            specification = new PdfFileSpecification(file);

            DateTime time = DateTime.Now;

            // Both getters return MinValue when the chain has no file stream, and then these
            // setters create one. If only one date is MinValue, neither is filled.
            if (CreationDate == DateTime.MinValue && ModifyDate == DateTime.MinValue)
            {
                CreationDate = time;
                ModifyDate = time;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfDocumentFileAttachment"/> class.
        /// <param name="fileData">File data.</param>
        /// </summary>
        public PdfDocumentFileAttachment(byte[] fileData)
            : this()
        {
            // Runs after the default constructor, so the dates set there are replaced by the
            // Payload setter's own timestamps.
            Payload = fileData;
        }

        internal PdfFileSpecification Specification
        {
            get
            {
                return specification;
            }

            set
            {
                specification = value;
            }
        }

        internal PdfCosString EmbeddedFileName
        {
            get
            {
                return name;
            }

            set
            {
                name = value;
            }
        }

        /// <summary>
        /// Gets the relationship to the PDF document owner.
        /// </summary>
        public PdfFileAttachmentRelationship RelationshipToOwner
        {
            get
            {
                PdfFileAttachmentRelationship relationship = PdfFileAttachmentRelationship.Unspecified;
                // A missing key reads as /Unspecified; names are compared with their leading
                // slash, and any other value maps to Unspecified.
                string value = specification.Dictionary.GetKeyValueAsString("/AFRelationship", "/Unspecified");

                if (value == "/Source")
                {
                    relationship = PdfFileAttachmentRelationship.Source;
                }
                else if (value == "/Data")
                {
                    relationship = PdfFileAttachmentRelationship.Data;
                }
                else if (value == "/Alternative")
                {
                    relationship = PdfFileAttachmentRelationship.Alternative;
                }
                else if (value == "/Supplement")
                {
                    relationship = PdfFileAttachmentRelationship.Supplement;
                }

                return relationship;
            }

            set
            {
                // The enum name gets a slash prefix, e.g. Source becomes /Source, which the getter
                // maps back to the same value.
                specification.Dictionary["/AFRelationship"] = new PdfCosName("/" + value.ToString());
            }
        }

        /// <summary>
        /// Gets or sets the file data.
        /// </summary>
        public byte[] Payload
        {
            get
            {
                byte[] payload = null;

                if (specification != null)
                {
                    if (specification.EmbeddedFiles != null)
                    {
                        if (specification.EmbeddedFiles.FileStream != null)
                        {
                            // Returns the array the stream holds; null when the specification,
                            // embedded files dictionary or file stream is missing.
                            payload = specification.EmbeddedFiles.FileStream.Data;
                        }
                    }
                }

                return payload;
            }

            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("Data");
                }

                // Missing links are created from the top down so the final assignment always has a
                // stream to write to.
                if (specification == null)
                {
                    specification = new PdfFileSpecification();
                }

                if (specification.EmbeddedFiles == null)
                {
                    specification.EmbeddedFiles = new EmbeddedFilesDictionary();
                }

                if (specification.EmbeddedFiles.FileStream == null)
                {
                    specification.EmbeddedFiles.FileStream = new EmbeddedFileStream();
                }

                specification.EmbeddedFiles.FileStream.Data = value;
                // Both dates are reset on each payload change, from two separate clock reads that
                // can differ slightly.
                specification.EmbeddedFiles.FileStream.CreationDate = DateTime.Now;
                specification.EmbeddedFiles.FileStream.ModificationDate = DateTime.Now;
            }
        }

        /// <summary>
        /// Gets or sets the name of the file.
        /// </summary>
        public string FileName
        {
            get
            {
                return specification.FileName;
            }

            set
            {
                // An unchanged name skips both writes; otherwise the specification and the
                // mirrored name object get the same new value.
                if (value != this.FileName)
                {
                    specification.FileName = value;
                    name.Value = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the attached file MIME type.
        /// </summary>
        public string MimeType
        {
            get
            {
                string mimeType = null;

                if (specification != null)
                {
                    if (specification.EmbeddedFiles != null)
                    {
                        if (specification.EmbeddedFiles.FileStream != null)
                        {
                            // The MIME type is stored as the file stream's Subtype.
                            mimeType = specification.EmbeddedFiles.FileStream.Subtype;
                        }
                    }
                }

                return mimeType;
            }

            set
            {
                if (specification == null)
                {
                    specification = new PdfFileSpecification();
                }

                if (specification.EmbeddedFiles == null)
                {
                    specification.EmbeddedFiles = new EmbeddedFilesDictionary();
                }

                if (specification.EmbeddedFiles.FileStream == null)
                {
                    specification.EmbeddedFiles.FileStream = new EmbeddedFileStream();
                }

                specification.EmbeddedFiles.FileStream.Subtype = value;
                // Only the modification date moves; the creation date is kept.
                specification.EmbeddedFiles.FileStream.ModificationDate = DateTime.Now;
            }
        }

        /// <summary>
        /// Gets or sets attachment Description.
        /// </summary>
        public string Description
        {
            get
            {
                return specification.Description;
            }

            set
            {
                specification.Description = value;

                // Going through ModifyDate creates the chain if needed, so setting a description
                // on an attachment without a stream adds an empty one.
                ModifyDate = DateTime.Now;
            }
        }

        /// <summary>
        /// Gets the date and time when attachment was created.
        /// </summary>
        public DateTime CreationDate
        {
            get
            {
                // MinValue stands for no date, which the loading constructor relies on to decide
                // whether to fill the dates.
                DateTime date = DateTime.MinValue;

                if (specification != null)
                {
                    if (specification.EmbeddedFiles != null)
                    {
                        if (specification.EmbeddedFiles.FileStream != null)
                        {
                            date = specification.EmbeddedFiles.FileStream.CreationDate;
                        }
                    }
                }

                return date;
            }

            set
            {
                // Setting a date on an attachment without a stream creates the chain with an empty
                // stream.
                if (specification == null)
                {
                    specification = new PdfFileSpecification();
                }

                if (specification.EmbeddedFiles == null)
                {
                    specification.EmbeddedFiles = new EmbeddedFilesDictionary();
                }

                if (specification.EmbeddedFiles.FileStream == null)
                {
                    specification.EmbeddedFiles.FileStream = new EmbeddedFileStream();
                }

                specification.EmbeddedFiles.FileStream.CreationDate = value;
            }
        }

        /// <summary>
        /// Gets the date and time when embedded attachment was modified.
        /// </summary>
        public DateTime ModifyDate
        {
            get
            {
                DateTime date = DateTime.MinValue;

                if (specification != null)
                {
                    if (specification.EmbeddedFiles != null)
                    {
                        if (specification.EmbeddedFiles.FileStream != null)
                        {
                            date = specification.EmbeddedFiles.FileStream.ModificationDate;
                        }
                    }
                }

                return date;
            }

            set
            {
                if (specification == null)
                {
                    specification = new PdfFileSpecification();
                }

                if (specification.EmbeddedFiles == null)
                {
                    specification.EmbeddedFiles = new EmbeddedFilesDictionary();
                }

                if (specification.EmbeddedFiles.FileStream == null)
                {
                    specification.EmbeddedFiles.FileStream = new EmbeddedFileStream();
                }

                // Unlike the Payload setter, this changes only the modification date and leaves
                // CreationDate as it was.
                specification.EmbeddedFiles.FileStream.ModificationDate = value;
            }
        }
    }
}
