/*
 * Stores a PDF dictionary as a map from names to COS values, with typed getters and a dirty flag,
 * and writes it as PDF syntax. Each typed getter looks the key up and falls back to a supplied
 * default. IsModified combines the dictionary's own flag with the flags of nested direct
 * dictionaries and arrays. The container subclass turns the dictionary into a numbered indirect
 * object. AssignObjectNumber must run in a save pass before WriteTo, because WriteTo writes "N 0
 * obj" with the assigned number and records its output offset in ObjectOffsets. Each step is
 * guarded by the save's SaveId, so a repeated call in the same pass does nothing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Pcl;

namespace Mivoza.Pdf.Core.Cos
{
    /// <summary>
    /// Key/value map of PDF objects; modified is the dirty flag, set by every change and by the
    /// public constructor.
    /// </summary>
    public class PdfCosDictionary : PdfCosObject
    {
        /// <summary>
        /// Tracks only this dictionary's own changes; the IsModified getter also consults nested
        /// direct children.
        /// </summary>
        private bool modified = false;
        #region Public constructors

        /// <summary>
        /// Create instance of the PdfCosDictionary.
        /// </summary>
        public PdfCosDictionary()
        {
            items = new Dictionary<PdfCosName, PdfCosObject>();
            // Starting dirty makes the container WriteTo treat a newly built object as changed, so
            // it is written even in an incremental save.
            modified = true;
            objectType = PdfCosObjectType.Dictionary;
        }

        #endregion Constructors

        /// <summary>
        /// Adopts the given map reference itself rather than copying it, so changes made through
        /// either reference are shared; null becomes an empty map. Unlike the public constructor,
        /// this one starts with the flag clear.
        /// </summary>
        internal PdfCosDictionary(Dictionary<PdfCosName, PdfCosObject> dictionaryItems)
        {
            items = dictionaryItems != null ? dictionaryItems : new Dictionary<PdfCosName, PdfCosObject>();
            modified = false;
            objectType = PdfCosObjectType.Dictionary;
        }

        #region Dictionary members

        /// <summary>
        /// A container or stream made by ToContainer or ToStream holds this same map instance.
        /// </summary>
        protected Dictionary<PdfCosName, PdfCosObject> items;

        /// <summary>
        /// Get or set dictionary item value.
        /// </summary>
        public PdfCosObject this[string key]
        {
            get
            {
                // Resolves the text through PdfNames.GetMatchingName and defers to the name
                // indexer, which returns null for an absent key.
                var pdfKey = PdfNames.GetMatchingName(key);
                return this[pdfKey];
            }
            set
            {
                // Validation runs only when the lookup returns null, that is, for a key not yet
                // present, so replacing an existing key skips it. For a new key, "/Length" passes
                // while "Length" or "/" throws.
                if (this[key] == null)
                {
                    ValidateKey(key);
                }
                var pdfKey = PdfNames.GetMatchingName(key);
                this[pdfKey] = value;
            }
        }

        #endregion Dictionary members

        /// <summary>
        /// Throws ArgumentNullException for a null or empty key, and ArgumentException for a key
        /// without a leading '/' or a key that is only '/'.
        /// </summary>
        private void ValidateKey(string key)
        {
            if (key == null || key.Length == 0)
            {
                throw new ArgumentNullException("Dictionary key cannot be null or empty.");
            }

            if (!key.StartsWith("/") || key.Length == 1)
            {
                throw new ArgumentException("Dictionary key must start with /.");
            }
        }

        internal byte[] GetKeyValueAsBytes(string key, byte[] defaultValue)
        {
            // Every typed getter follows this pattern: look up the key and cast with as. A missing
            // key and a value of another type both return defaultValue, so the caller cannot tell
            // the two cases apart.
            PdfCosString tmpString = this[key] as PdfCosString;
            if (tmpString != null)
            {
                return tmpString.BinaryValue;
            }
            return defaultValue;
        }

        internal PdfCosArray GetKeyValueAsArray(string key, PdfCosArray defaultValue)
        {
            PdfCosArray tmpArr = this[key] as PdfCosArray;
            if (tmpArr != null)
            {
                return tmpArr;
            }
            return defaultValue;
        }

        internal PdfCosDictionaryContainer GetKeyValueAsDictionary(string key, PdfCosDictionaryContainer defaultValue)
        {
            // Only containers match this cast, so a plain direct PdfCosDictionary stored under the
            // key yields defaultValue.
            PdfCosDictionaryContainer tmpObj = this[key] as PdfCosDictionaryContainer;
            if (tmpObj != null)
            {
                return tmpObj;
            }
            return defaultValue;
        }

        internal double GetKeyValueAsNumber(string key, double defaultValue)
        {
            // The number is returned as a double as stored, with no rounding.
            PdfCosNumber tmpNumber = this[key] as PdfCosNumber;
            if (tmpNumber != null)
            {
                return tmpNumber.Value;
            }
            return defaultValue;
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

        internal int GetKeyValueAsInteger(string key, int defaultValue)
        {
            PdfCosNumber tmpNumber = this[key] as PdfCosNumber;
            if (tmpNumber != null)
            {
                // The cast truncates toward zero, so a stored 3.9 gives 3 and -2.5 gives -2.
                return (int)tmpNumber.Value;
            }
            return defaultValue;
        }

        internal int GetKeyValueAsInteger(PdfCosName key, int defaultValue)
        {
            PdfCosNumber tmpNumber = this[key] as PdfCosNumber;
            if (tmpNumber != null)
            {
                return (int)tmpNumber.Value;
            }
            return defaultValue;
        }

        internal string GetKeyValueAsString(string key, string defaultValue)
        {
            // Any value type qualifies here: the result is the stored object's ToString text,
            // whether or not the object is a string.
            PdfCosObject tmpObj = this[key];
            if (tmpObj != null)
            {
                return tmpObj.ToString();
            }
            return defaultValue;
        }

        /// <summary>
        /// Get value of key as a string.
        /// </summary>
        public string GetKeyValueAsString(PdfCosName key, string defaultValue)
        {
            // This works the same as the text-key overload, but it skips the name lookup because
            // the key is already a PdfCosName.
            PdfCosObject tmpObj = this[key];
            if (tmpObj != null)
            {
                return tmpObj.ToString();
            }
            return defaultValue;
        }

        internal bool GetKeyValueAsBool(string key, bool defaultValue)
        {
            PdfCosBoolean tmpBool = this[key] as PdfCosBoolean;
            if (tmpBool != null)
            {
                return tmpBool.Value;
            }
            return defaultValue;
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

        internal void RemoveKey(string name)
        {
            // The key is validated even for removal, so a malformed name throws instead of being
            // ignored.
            ValidateKey(name);
            PdfCosName key = PdfNames.GetMatchingName(name);
            // Assigning null through the name indexer removes the entry. The flag is set
            // afterwards even when the key was absent, so removing a missing key still marks the
            // dictionary dirty.
            this[key] = null;
            modified = true;
        }

        internal PdfCosDictionaryContainer ToContainer()
        {
            // The new container shares this map, so edits through either object affect both. It
            // starts with its flag clear because the internal base constructor clears it.
            return new PdfCosDictionaryContainer(items);
        }

        internal PdfCosStream ToStream()
        {
            // The stream shares this map in the same way and has no data until Stream or
            // InternalStream is set.
            return new PdfCosStream(items);
        }

        /// <summary>
        /// Returns true when this dictionary's own flag is set, or when any nested direct
        /// dictionary or array reports modified, checked recursively. Containers and streams have
        /// Type Cos and are not arrays, so they fall through both checks, and their changes never
        /// make the parent dirty.
        /// </summary>
        internal bool IsModified
        {
            get 
            {
                if (modified)
                {
                    return modified;
                }

                PdfCosDictionary tmpDict;
                PdfCosArray tmpArray;
                bool result;
                foreach (KeyValuePair<PdfCosName, PdfCosObject> keyvalue in items)
                {
                    tmpDict = keyvalue.Value as PdfCosDictionary;
                    // The first dirty child ends the scan with true; clean children continue the
                    // loop.
                    if (tmpDict != null && tmpDict.Type == PdfCosObjectType.Dictionary)
                    {
                        if (!tmpDict.IsModified)
                        {
                            continue;
                        }
                        result = tmpDict.IsModified;
                        return result;
                    }

                    tmpArray = keyvalue.Value as PdfCosArray;
                    if (tmpArray != null && tmpArray.IsModified)
                    {
                        result = tmpArray.IsModified;
                        return result;
                    }
                }

                return false;
            }
            // Sets only this dictionary's own flag and leaves nested children unchanged, unlike
            // SetModified, which walks them.
            set 
            {
                modified = value; 
            }
        }

        internal Dictionary<PdfCosName, PdfCosObject> Items 
        {
            get { return items; } 
        }

        public int Count
        {
            get { return items.Count; }
        }

        public string[] Keys
        {
            // Builds a new array of the name texts in the map's enumeration order, so changing the
            // array does not change the dictionary.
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
                // Assigning null removes the key instead of storing a null entry, and only an
                // actual removal marks the dictionary dirty. Any non-null assignment marks it
                // dirty, even when the same value was already stored.
                if (value != null)
                {
                    items[key] = value;
                    modified = true;
                }
                else
                {
                    if (items.ContainsKey(key))
                    {
                        items.Remove(key);
                        modified = true;
                    }
                }
            }
        }

        /// <summary>
        /// Containers are printed as references rather than inline. When ObjectNumber is 0,
        /// SourceObjectNumber is used instead, so a container with SourceObjectNumber 12 prints its
        /// key followed by "12 0 R". Other values print their own ToString text.
        /// </summary>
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
                    result.AppendFormat(System.Globalization.CultureInfo.InvariantCulture,
                                                                    "{0} {1} 0 R\n",
                                                                    keyvalue.Key,
                                                                    contObj.ObjectNumber != 0 ? contObj.ObjectNumber : contObj.SourceObjectNumber);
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
        internal void SetModified(bool isModified)
        {
            modified = isModified;
            PdfCosDictionary tmpDict;
            PdfCosArray tmpArray;
            foreach (KeyValuePair<PdfCosName, PdfCosObject> keyvalue in items)
            {
                tmpDict = keyvalue.Value as PdfCosDictionary;

                if (tmpDict != null)
                {
                    // Containers are PdfCosDictionary instances too, but their Type is Cos, so
                    // this check keeps the recursion out of indirect objects.
                    if (tmpDict.Type == PdfCosObjectType.Dictionary)
                    {
                        tmpDict.SetModified(isModified);
                    }
                }
                else
                {
                    tmpArray = keyvalue.Value as PdfCosArray;
                    if (tmpArray != null)
                    {
                        tmpArray.SetModified(isModified);
                    }
                }
            }
        }

        /// <summary>
        /// A plain dictionary is written inline with no obj header; objectNumber is passed through
        /// to the entries.
        /// </summary>
        internal override void WriteTo(Mivoza.Pdf.Pcl.SaveContext saveContext, long objectNumber)
        {
            this.WriteDictionary(saveContext, objectNumber);
        }

        /// <summary>
        /// Kept separate from WriteTo so that PdfCosStream can write its dictionary directly,
        /// without the container's obj wrapper that base.WriteTo would add.
        /// </summary>
        internal void WriteDictionary(Mivoza.Pdf.Pcl.SaveContext saveContext, long objectNumber)
        {
            ContentStreamWriter.WriteString(saveContext.OutputStream, "<<");
            this.WriteEntries(saveContext, objectNumber);
            ContentStreamWriter.WriteString(saveContext.OutputStream, ">>");
        }

        /// <summary>
        /// Each key is escaped by PdfUtils.EscapeName and followed by a space. A value that
        /// implements IIndirectObject is written as its Number followed by "0 R", so numbers must
        /// be assigned before entries are written. Any other value writes itself inline and
        /// receives the enclosing objectNumber.
        /// </summary>
        internal void WriteEntries(Mivoza.Pdf.Pcl.SaveContext saveContext, long objectNumber)
        {
            IIndirectObject tmpRef;
            foreach (KeyValuePair<PdfCosName, PdfCosObject> keyvalue in items)
            {
                ContentStreamWriter.WriteString(saveContext.OutputStream, PdfUtils.EscapeName(keyvalue.Key.Value, true));
                saveContext.OutputStream.WriteByte((byte)' ');
                tmpRef = keyvalue.Value as IIndirectObject;
                if (tmpRef != null)
                {
                    ContentStreamWriter.WriteIntegers(saveContext.OutputStream, new long[] { tmpRef.Number });
                    ContentStreamWriter.WriteString(saveContext.OutputStream, "0 R");
                }
                else
                {
                    keyvalue.Value.WriteTo(saveContext, objectNumber);
                }
            }
        }
    }

    /// <summary>
    /// A dictionary written as a numbered indirect object. Its Type is Cos rather than Dictionary,
    /// which is how IsModified and SetModified tell it apart from direct children.
    /// </summary>
    public class PdfCosDictionaryContainer : PdfCosDictionary, Mivoza.Pdf.Pcl.IIndirectObject
    {
        /// <summary>
        /// The number used for the current save, set by AssignObjectNumber and used in the obj
        /// header, in references and as the ObjectOffsets key.
        /// </summary>
        private long objectNumber;
        private long generationNumber;
        /// <summary>
        /// The number the object had in the source document, or 0 for a new object. Incremental
        /// saves reuse it.
        /// </summary>
        private long sourceObjectNumber;
        private long originalObjectNumber;
        /// <summary>
        /// These hold the last SaveId that numbering and writing ran for. A pass with a different
        /// SaveId runs again; a repeated call in the same pass is skipped.
        /// </summary>
        protected int setObjectNumberContextID = 0;
        protected int saveContextID = 0;

        #region Public constructors
        public PdfCosDictionaryContainer()
        {
            sourceObjectNumber = 0;
            objectType = PdfCosObjectType.Cos;
        }

        internal PdfCosDictionaryContainer(Dictionary<PdfCosName, PdfCosObject> dictionaryItems)
            : base(dictionaryItems)
        {
            sourceObjectNumber = 0;
            this.objectType = PdfCosObjectType.Cos;
        }

        /// <summary>
        /// Create instance of PdfCosDictionaryObject as a copy of PdfCosDictionarySimple.
        /// </summary>
        /// <param name="dictionary">Origanal dictionary</param>
        public PdfCosDictionaryContainer(PdfCosDictionary dictionary)
        {
            sourceObjectNumber = 0;
            objectType = PdfCosObjectType.Cos;
            string[] keys = dictionary.Keys;
            // Entries are copied through the string indexer, so each key is validated and the
            // values are shared, not cloned. The public base constructor supplies a new map, so
            // the map itself is not shared.
            for (int i = 0; i < keys.Length; i++)
            {
                this[keys[i]] = dictionary[keys[i]];
            }
            // Each assignment in the loop set the flag, so it is cleared here to make the copy
            // start clean.
            IsModified = false;
        }

        #endregion

        [System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
        public long Number
        {
            // The setter discards its value, so assigning Number has no effect.
            get { return objectNumber; }
            set {}
        }

        internal long ObjectNumber
        {
            get { return objectNumber; }
            set { objectNumber = value; }
        }

        internal long GenerationNumber
        {
            get { return generationNumber; }
            set { generationNumber = value; }
        }

        internal long SourceObjectNumber
        {
            get { return sourceObjectNumber; }
            set { sourceObjectNumber = value; }
        }

        public long OriginalObjectNumber
        {
            get { return originalObjectNumber; }
            internal set  { originalObjectNumber = value; }
        }

        internal override void Release()
        {
            // Empties the map in place, so any object made by ToContainer or ToStream that shares
            // the map is emptied too.
            Items.Clear();
        }

        /// <summary>
        /// Runs once per SaveId; later calls in the same pass return the counter unchanged. In a
        /// full save, a counter of 5 gives this object 5 and returns 6. In an incremental save, a
        /// source number of 12 is reused without using up a number, so a counter of 40 comes back
        /// as 40; a new object with source 0 takes the counter as in a full save.
        /// </summary>
        internal virtual long AssignObjectNumber(Mivoza.Pdf.Pcl.SaveContext saveContext, long nextObjectNumber)
        {
            if (saveContext.SaveId != setObjectNumberContextID)
            {
                setObjectNumberContextID = saveContext.SaveId;

                if (!saveContext.IsIncremental)
                {
                    objectNumber = nextObjectNumber;
                    nextObjectNumber += 1;
                }
                else //reuse object number when editing
                {
                    if (sourceObjectNumber == 0)
                    {
                        objectNumber = nextObjectNumber;
                        nextObjectNumber += 1;
                    }
                    else
                    {
                        objectNumber = sourceObjectNumber;
                    }
                }
            }

            return nextObjectNumber;
        }

        [System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
        public long AssignObjectNumber(object saveContext, long objectNumber)
        {
            return this.AssignObjectNumber(saveContext as Mivoza.Pdf.Pcl.SaveContext, objectNumber);
        }

        /// <summary>
        /// In an incremental save, an object whose IsModified is false is skipped. Each object is
        /// written at most once per SaveId. parentObjectNumber is not used; the body is written
        /// with this object's own number.
        /// </summary>
        internal override void WriteTo(Mivoza.Pdf.Pcl.SaveContext saveContext, long parentObjectNumber)
        {
            if (IsModified || !saveContext.IsIncremental)
            {
                if (saveContext.SaveId != saveContextID)
                {
                    saveContextID = saveContext.SaveId;
                    // The position is recorded before the header, so the offset points at the
                    // start of "N 0 obj".
                    saveContext.ObjectOffsets[this.objectNumber] = saveContext.OutputStream.Position;
                    ContentStreamWriter.WriteIntegers(saveContext.OutputStream, new long[] { this.objectNumber });
                    ContentStreamWriter.WriteString(saveContext.OutputStream, "0 obj\n");
                    base.WriteTo(saveContext, this.objectNumber);
                    ContentStreamWriter.WriteString(saveContext.OutputStream, "\nendobj\n");
                }
            }
        }

        [System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
        public void Write(object saveContext, long objectNumber)
        {
            // Casts with as, so an argument that is not a SaveContext arrives as null.
            this.WriteTo(saveContext as SaveContext, objectNumber);
        }
    }
}
