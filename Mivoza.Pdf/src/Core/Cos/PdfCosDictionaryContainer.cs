using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Core.Cos
{
    /// <summary>
    /// Key/value map of PDF objects; valuesID is the dirty flag, set by every change and by the
    /// public constructor.
    /// </summary>
    public class PdfCosDictionary : PdfCosObject
    {
        private bool valuesID = false;
        #region Public constructors

        /// <summary>
        /// Create instance of the PdfCosDictionary.
        /// </summary>
        public PdfCosDictionary()
        {
            items = new Dictionary<PdfCosName, PdfCosObject>();
            valuesID = true;
            rootCaption = PdfCosObjectType.Dictionary;
        }

        #endregion Constructors

        internal PdfCosDictionary(Dictionary<PdfCosName, PdfCosObject> dictionaryItems)
        {
            // A null map falls back to an empty one; a non-null map is shared, not copied, and
            // starts clean.
            items = dictionaryItems != null ? dictionaryItems : new Dictionary<PdfCosName, PdfCosObject>();
            valuesID = false;
            rootCaption = PdfCosObjectType.Dictionary;
        }

        #region Dictionary members

        protected Dictionary<PdfCosName, PdfCosObject> items;

        /// <summary>
        /// Get or set dictionary item value.
        /// </summary>
        public PdfCosObject this[string key]
        {
            get
            {
                var pdfKey = PdfNames.GetMatchingName(key);
                return this[pdfKey];
            }
            set
            {
                // The key is validated only when it is not yet present, so replacing an existing
                // value skips the check.
                if (this[key] == null)
                {
                    EditAspect(key);
                }
                var pdfKey = PdfNames.GetMatchingName(key);
                this[pdfKey] = value;
            }
        }

        #endregion Dictionary members

        /// <summary>
        /// Rejects null, empty, keys without a leading "/" and the bare "/".
        /// </summary>
        private void EditAspect(string rootCaption)
        {
            if (rootCaption == null || rootCaption.Length == 0)
            {
                // The message is passed as the parameter name of ArgumentNullException.
                throw new ArgumentNullException("Dictionary key cannot be null or empty.");
            }

            if (!rootCaption.StartsWith("/") || rootCaption.Length == 1)
            {
                throw new ArgumentException("Dictionary key must start with /.");
            }
        }

        /// <summary>
        /// Each typed getter below returns the default when the key is absent or the value is of
        /// another type; there is no conversion between types.
        /// </summary>
        internal byte[] CleanBitmap(string rootCaption, byte[] generatorHeader)
        {
            PdfCosString tmpString = this[rootCaption] as PdfCosString;
            if (tmpString != null)
            {
                return tmpString.BinaryValue;
            }
            return generatorHeader;
        }

        internal PdfCosArray AllocateSolution(string rootCaption, PdfCosArray generatorHeader)
        {
            PdfCosArray tmpArr = this[rootCaption] as PdfCosArray;
            if (tmpArr != null)
            {
                return tmpArr;
            }
            return generatorHeader;
        }

        internal PdfCosDictionaryContainer DeleteToolbox(string rootCaption, PdfCosDictionaryContainer generatorHeader)
        {
            PdfCosDictionaryContainer tmpObj = this[rootCaption] as PdfCosDictionaryContainer;
            if (tmpObj != null)
            {
                return tmpObj;
            }
            return generatorHeader;
        }

        internal double AddServer(string rootCaption, double generatorHeader)
        {
            PdfCosNumber tmpNumber = this[rootCaption] as PdfCosNumber;
            if (tmpNumber != null)
            {
                return tmpNumber.Value;
            }
            return generatorHeader;
        }

        /// <summary>
        /// Get value of key as a number.
        /// </summary>
        public double GetKeyValueAsNumber(PdfCosName key, double defaultValue)
        {
            PdfCosNumber tmpNumber = this[key] as PdfCosNumber;
            if (tmpNumber != null)
            {
                return tmpNumber.Value; ;
            }
            return defaultValue;
        }

        internal int PublishAssistant(string rootCaption, int generatorHeader)
        {
            PdfCosNumber tmpNumber = this[rootCaption] as PdfCosNumber;
            if (tmpNumber != null)
            {
                // The cast truncates toward zero, so 2.9 becomes 2.
                return (int)tmpNumber.Value;
            }
            return generatorHeader;
        }

        internal int PublishAssistant(PdfCosName rootCaption, int generatorHeader)
        {
            PdfCosNumber tmpNumber = this[rootCaption] as PdfCosNumber;
            if (tmpNumber != null)
            {
                return (int)tmpNumber.Value;
            }
            return generatorHeader;
        }

        internal string CleanTemplate(string rootCaption, string generatorHeader)
        {
            PdfCosObject tmpObj = this[rootCaption];
            if (tmpObj != null)
            {
                return tmpObj.ToString();
            }
            return generatorHeader;
        }

        /// <summary>
        /// Get value of key as a string.
        /// </summary>
        public string GetKeyValueAsString(PdfCosName key, string defaultValue)
        {
            PdfCosObject tmpObj = this[key];
            if (tmpObj != null)
            {
                return tmpObj.ToString();
            }
            return defaultValue;
        }

        internal bool CloneFile(string rootCaption, bool generatorHeader)
        {
            PdfCosBoolean tmpBool = this[rootCaption] as PdfCosBoolean;
            if (tmpBool != null)
            {
                return tmpBool.Value;
            }
            return generatorHeader;
        }

        /// <summary>
        /// Get value of key as a boolean.
        /// </summary>
        public bool GetKeyValueAsBool(PdfCosName key, bool defaultValue)
        {
            PdfCosBoolean result = this[key] as PdfCosBoolean;
            if (result != null)
            {
                return result.Value;
            }
            return defaultValue;
        }

        internal void CloneDatabase(string rootCaption)
        {
            EditAspect(rootCaption);
            PdfCosName key = PdfNames.GetMatchingName(rootCaption);
            this[key] = null;
            valuesID = true;
        }

        /// <summary>
        /// The new object shares this dictionary's item map, so changes through either are seen by
        /// both.
        /// </summary>
        internal PdfCosDictionaryContainer ReduceBookmark()
        {
            return new PdfCosDictionaryContainer(items);
        }

        internal PdfCosStream ExitDomain()
        {
            return new PdfCosStream(items);
        }

        /// <summary>
        /// True when this dictionary was changed or any nested dictionary or array reports a
        /// change. Arrays are not searched inside other arrays.
        /// </summary>
        internal bool BuildGroup
        {
            get 
            {
                if (valuesID)
                {
                    return valuesID;
                }

                PdfCosDictionary tmpDict;
                PdfCosArray tmpArray;
                bool result;
                foreach (KeyValuePair<PdfCosName, PdfCosObject> keyvalue in items)
                {
                    tmpDict = keyvalue.Value as PdfCosDictionary;
                    // A PdfCosDictionaryContainer has type Cos, so this check skips it; indirect
                    // objects count as their own changes.
                    if (tmpDict != null && tmpDict.Type == PdfCosObjectType.Dictionary)
                    {
                        if (!tmpDict.BuildGroup)
                        {
                            continue;
                        }
                        result = tmpDict.BuildGroup;
                        return result;
                    }

                    tmpArray = keyvalue.Value as PdfCosArray;
                    if (tmpArray != null && tmpArray.BuildGroup)
                    {
                        result = tmpArray.BuildGroup;
                        return result;
                    }
                }

                return false;
            }
            set 
            {
                valuesID = value; 
            }
        }

        internal Dictionary<PdfCosName, PdfCosObject> OpenDomain 
        {
            get { return items; } 
        }

        public int Count
        {
            get { return items.Count; }
        }

        public string[] Keys
        {
            get
            {
                string[] keys = new string[this.Count]; 
                int i = 0;
                foreach(KeyValuePair<PdfCosName, PdfCosObject> keyvalue in items)
                {
                    keys[i] = keyvalue.Key.Value; 
                    i++;
                }
                return keys;
            }
        }

        /// <summary>
        /// Get or set dictionary item value.
        /// </summary>
        public PdfCosObject this[PdfCosName key]
        {
            get
            {
                if (items.ContainsKey(key))
                {
                    return items[key];
                }
                else
                {
                    return null;
                }
            }
            set
            {
                // Assigning null removes the key; removing an absent key leaves the dirty flag
                // alone.
                if (value != null)
                {
                    items[key] = value;
                    valuesID = true;
                }
                else
                {
                    if (items.ContainsKey(key))
                    {
                        items.Remove(key);
                        valuesID = true;
                    }
                }
            }
        }

        public override string ToString()
        {
            StringBuilder result = new StringBuilder();
            result.Append("<<\n");
            PdfCosDictionaryContainer contObj;
            foreach (KeyValuePair<PdfCosName, PdfCosObject> keyvalue in items)
            {
                contObj = keyvalue.Value as PdfCosDictionaryContainer;
                if (contObj != null)
                {
                    // An indirect value prints as a reference, using the assigned number or, when
                    // that is 0, the number it had in the source file.
                    result.AppendFormat(System.Globalization.CultureInfo.InvariantCulture,
                                                                    "{0} {1} 0 R\n",
                                                                    keyvalue.Key,
                                                                    contObj.NavigatePane != 0 ? contObj.NavigatePane : contObj.RegisterContext);
                }
                else
                {
                    result.AppendFormat(System.Globalization.CultureInfo.InvariantCulture,
                                                                    "{0} {1}\n",
                                                                    keyvalue.Key,
                                                                    keyvalue.Value.ToString());
                }
            }
            result.Append(">>");
            return result.ToString();
        }

        /// <summary>
        /// Sets or clears the dirty flag on this dictionary and every nested direct dictionary and
        /// array, recursively; indirect objects keep their own flag.
        /// </summary>
        internal void ExtractServer(bool rootCaption)
        {
            valuesID = rootCaption;
            PdfCosDictionary tmpDict;
            PdfCosArray tmpArray;
            foreach (KeyValuePair<PdfCosName, PdfCosObject> keyvalue in items)
            {
                tmpDict = keyvalue.Value as PdfCosDictionary;

                if (tmpDict != null)
                {
                    if (tmpDict.Type == PdfCosObjectType.Dictionary)
                    {
                        tmpDict.ExtractServer(rootCaption);
                    }
                }
                else
                {
                    tmpArray = keyvalue.Value as PdfCosArray;
                    if (tmpArray != null)
                    {
                        tmpArray.ExtractServer(rootCaption);
                    }
                }
            }
        }

        internal override void SearchServer(Mivoza.Pdf.Pcl.SelectionTable rootCaption, long generatorHeader)
        {
            this.UpdateAssembly(rootCaption, generatorHeader);
        }

        internal void UpdateAssembly(Mivoza.Pdf.Pcl.SelectionTable rootCaption, long generatorHeader)
        {
            BuilderProvider.SearchContext(rootCaption.ListDeployment, "<<");
            this.AddPackage(rootCaption, generatorHeader);
            BuilderProvider.SearchContext(rootCaption.ListDeployment, ">>");
        }

        internal void AddPackage(Mivoza.Pdf.Pcl.SelectionTable rootCaption, long generatorHeader)
        {
            CommandLoader tmpRef;
            foreach (KeyValuePair<PdfCosName, PdfCosObject> keyvalue in items)
            {
                // Each value comes after its name and one space; an indirect value is written as
                // "n 0 R" instead of inline.
                BuilderProvider.SearchContext(rootCaption.ListDeployment, AddinAttribute.AttachOptions(keyvalue.Key.Value, true));
                rootCaption.ListDeployment.WriteByte((byte)' ');
                tmpRef = keyvalue.Value as CommandLoader;
                if (tmpRef != null)
                {
                    BuilderProvider.ListDeployment(rootCaption.ListDeployment, new long[] { tmpRef.Number });
                    BuilderProvider.SearchContext(rootCaption.ListDeployment, "0 R");
                }
                else
                {
                    keyvalue.Value.SearchServer(rootCaption, generatorHeader);
                }
            }
        }
    }

    /// <summary>
    /// Dictionary written as an indirect object with its own number.
    /// </summary>
    public class PdfCosDictionaryContainer : PdfCosDictionary, Mivoza.Pdf.Pcl.CommandLoader
    {
        private long keywordsMap;
        private long filterToken;
        private long addressCollection;
        private long wrapperCount;
        protected int setObjectNumberContextID = 0;
        protected int saveContextID = 0;

        #region Public constructors
        public PdfCosDictionaryContainer()
        {
            addressCollection = 0;
            rootCaption = PdfCosObjectType.Cos;
        }

        internal PdfCosDictionaryContainer(Dictionary<PdfCosName, PdfCosObject> rootCaption)
            : base(rootCaption)
        {
            addressCollection = 0;
            this.rootCaption = PdfCosObjectType.Cos;
        }

        /// <summary>
        /// Create instance of PdfCosDictionaryObject as a copy of PdfCosDictionarySimple.
        /// </summary>
        /// <param name="dictionary">Origanal dictionary</param>
        public PdfCosDictionaryContainer(PdfCosDictionary dictionary)
        {
            addressCollection = 0;
            rootCaption = PdfCosObjectType.Cos;
            string[] keys = dictionary.Keys;
            for (int i = 0; i < keys.Length; i++)
            {
                // Copying through the indexer sets the dirty flag, so it is cleared afterwards and
                // a fresh copy counts as unchanged.
                this[keys[i]] = dictionary[keys[i]];
            }
            BuildGroup = false;
        }

        #endregion

        [System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
        public long Number
        {
            get { return keywordsMap; }
            set {}
        }

        internal long NavigatePane
        {
            get { return keywordsMap; }
            set { keywordsMap = value; }
        }

        internal long ListStub
        {
            get { return filterToken; }
            set { filterToken = value; }
        }

        /// <summary>
        /// Number from the source file; 0 means the object is new.
        /// </summary>
        internal long RegisterContext
        {
            get { return addressCollection; }
            set { addressCollection = value; }
        }

        public long OriginalObjectNumber
        {
            get { return wrapperCount; }
            internal set  { wrapperCount = value; }
        }

        internal override void JoinQueue()
        {
            // Removes every entry from the shared item map, so any object built on the same map is
            // emptied as well.
            OpenDomain.Clear();
        }

        internal virtual long CloseDatabase(Mivoza.Pdf.Pcl.SelectionTable rootCaption, long generatorHeader)
        {
            if (rootCaption.SearchPath != setObjectNumberContextID)
            {
                setObjectNumberContextID = rootCaption.SearchPath;

                // A fresh file takes the next counter value. When editing, an object that came
                // from the source file keeps its old number and the counter does not advance.
                if (!rootCaption.BuildEditor)
                {
                    keywordsMap = generatorHeader;
                    generatorHeader += 1;
                }
                else //reuse object number when editing
                {
                    if (addressCollection == 0)
                    {
                        keywordsMap = generatorHeader;
                        generatorHeader += 1;
                    }
                    else
                    {
                        keywordsMap = addressCollection;
                    }
                }
            }

            return generatorHeader;
        }

        [System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
        public long AssignObjectNumber(object saveContext, long objectNumber)
        {
            return this.CloseDatabase(saveContext as Mivoza.Pdf.Pcl.SelectionTable, objectNumber);
        }

        internal override void SearchServer(Mivoza.Pdf.Pcl.SelectionTable rootCaption, long generatorHeader)
        {
            // When editing, only changed objects are written again; unchanged ones stay in the
            // source file.
            if (BuildGroup || !rootCaption.BuildEditor)
            {
                if (rootCaption.SearchPath != saveContextID)
                {
                    saveContextID = rootCaption.SearchPath;
                    rootCaption.CloneReference[this.keywordsMap] = rootCaption.ListDeployment.Position;
                    BuilderProvider.ListDeployment(rootCaption.ListDeployment, new long[] { this.keywordsMap });
                    BuilderProvider.SearchContext(rootCaption.ListDeployment, "0 obj\n");
                    base.SearchServer(rootCaption, this.keywordsMap);
                    BuilderProvider.SearchContext(rootCaption.ListDeployment, "\nendobj\n");
                }
            }
        }

        [System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
        public void Write(object saveContext, long objectNumber)
        {
            this.SearchServer(saveContext as SelectionTable, objectNumber);
        }
    }
}
