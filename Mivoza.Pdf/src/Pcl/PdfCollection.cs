/*
 * Wraps the COS dictionary of a PDF collection and exposes its display mode, sort settings,
 * attribute schema and folder tree as objects. A new instance builds a fresh dictionary with the
 * Collection type and an empty root folder. A loaded instance wraps an existing dictionary and
 * builds wrappers for the Sort, Schema and Folders entries it finds. After that, the property
 * setters keep each wrapper field and its dictionary key in step by storing the wrapper's own
 * dictionary under that key.
 */
using System;
using System.Collections.Generic;
using Mivoza.Pdf;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Portfolios;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Pcl
{
    internal class PdfCollection
    {
        private PdfCosDictionary dictionary;
        private PdfPortfolioItem initialItem;
        private PdfPortfolioSortInformation sortInformation;
        private PdfPortfolioAttributeDefinitions attributeDefinitions;
        private PdfPortfolioFolder rootFolder;

        internal PdfCollection()
        {
            dictionary = new PdfCosDictionary();
            dictionary[PdfNames.Type] = PdfNames.Collection;
            // Going through the RootFolder setter rather than the field also stores the folder's
            // dictionary under the Folders key.
            RootFolder = new PdfPortfolioFolder();
        }

        internal PdfCollection(PdfCosDictionary dictionary)
        {
            this.dictionary = dictionary;

            // Each entry is optional: a missing value, or one that is not a dictionary, fails the
            // cast and leaves the matching wrapper null.
            PdfCosDictionary sortDictionary = dictionary[PdfNames.Sort] as PdfCosDictionary;
            if (sortDictionary != null)
            {
                sortInformation = new PdfPortfolioSortInformation(sortDictionary);
            }

            PdfCosDictionary schemaDictionary = dictionary[PdfNames.Schema] as PdfCosDictionary;
            if (schemaDictionary != null)
            {
                attributeDefinitions = new PdfPortfolioAttributeDefinitions(schemaDictionary);
            }

            PdfCosDictionary foldersDictionary = dictionary[PdfNames.Folders] as PdfCosDictionary;
            if (foldersDictionary != null)
            {
                // The field is set directly because the Folders key already holds this dictionary,
                // so nothing has to be written back.
                rootFolder = new PdfPortfolioFolder(foldersDictionary);
            }
            else
            {
                // Without a usable Folders entry, an empty root folder is created and added to the
                // dictionary through the setter, so RootFolder is not null right after
                // construction.
                RootFolder = new PdfPortfolioFolder();
            }
        }

        internal PdfCosDictionary Dictionary
        {
            get { return dictionary; }
        }

        internal PdfPortfolioDisplayMode DisplayMode
        {
            get
            {
                // Details is both the result when /View is absent (the lookup defaults to /D) and
                // the fallback for any unrecognised value.
                PdfPortfolioDisplayMode viewMode = PdfPortfolioDisplayMode.Details;

                string view = dictionary.GetKeyValueAsString("/View", "/D");
                switch (view)
                {
                    case "/D":
                        viewMode = PdfPortfolioDisplayMode.Details;
                        break;
                    case "/T":
                        viewMode = PdfPortfolioDisplayMode.Tile;
                        break;
                    case "/H":
                        viewMode = PdfPortfolioDisplayMode.Hidden;
                        break;
                }

                return viewMode;
            }
            
            set
            {
                // The name is a slash plus the first letter of the enum name: Details gives /D,
                // Tile gives /T and Hidden gives /H, the same codes the getter reads back.
                string view = "/" + value.ToString().Substring(0, 1);
                dictionary[PdfNames.View] = PdfNames.GetMatchingName(view);
            }
        }

        internal PdfPortfolioItem InitialItem
        {
            get { return initialItem; }

            // Only the field is stored; this setter writes nothing into the dictionary.
            set { initialItem = value; }
        }

        internal PdfPortfolioSortInformation SortInformation
        {
            get { return sortInformation; }

            set
            {
                // Assigning the instance already held does nothing; assigning null stores null
                // under the Sort key, and the Schema and Folders setters below follow the same
                // pattern.
                if (sortInformation != value)
                {
                    sortInformation = value;
                    if (sortInformation != null)
                    {
                        dictionary[PdfNames.Sort] = sortInformation.CosDictionary;
                    }
                    else
                    {
                        dictionary[PdfNames.Sort] = null;
                    }
                }
            }
        }

        internal PdfPortfolioAttributeDefinitions AttributeDefinitions
        {
            get { return attributeDefinitions; }
            set
            {
                if (attributeDefinitions != value)
                {
                    attributeDefinitions = value;
                    if (attributeDefinitions != null)
                    {
                        dictionary[PdfNames.Schema] = attributeDefinitions.CosDictionary;
                    }
                    else
                    {
                        dictionary[PdfNames.Schema] = null;
                    }
                }
            }
        }

        internal PdfPortfolioFolder RootFolder
        {
            get { return rootFolder; }
            set
            {
                if (rootFolder != value)
                {
                    rootFolder = value;
                    if (rootFolder != null)
                    {
                        dictionary[PdfNames.Folders] = rootFolder.Dictionary;
                    }
                    else
                    {
                        dictionary[PdfNames.Folders] = null;
                    }
                }
            }
        }
    }
}
