using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Forms;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Pcl
{
    /// <summary>
    /// Static helpers that work on raw COS dictionaries of the form field tree. They split merged
    /// field/widget dictionaries, resolve /DA and fonts, flatten inherited attributes and build
    /// field objects.
    /// </summary>
    class PdfFieldFactory
    {
        /// <summary>
        /// The three masks are /Ff bits from the PDF field-flag table: 65536 is bit 17
        /// (Pushbutton), 32768 is bit 16 (Radio) and 131072 is bit 18 (Combo).
        /// </summary>
        private const int PushButtonFlag = 65536;
        private const int RadioFlag = 32768;
        private const int ComboFlag = 131072;

        #region Form Field Helpers

        /// <summary>
        /// Returns the widget annotation for a field dictionary. A plain widget with no /Kids and
        /// no /FT is already the widget, so it comes back as is. Anything else gets a new widget
        /// child, and the annotation keys are moved onto it.
        /// </summary>
        internal static PdfCosDictionary GetWidget(PdfCosDictionary dictionary)
        {
            string name = dictionary.GetKeyValueAsString("/Subtype", "");
            string type = dictionary.GetKeyValueAsString("/FT", "");
            PdfCosDictionaryContainer targetColor = null;
            PdfCosArray styleMapper = dictionary[PdfNames.Kids] as PdfCosArray;

            if (styleMapper == null && name == "/Widget" && type == "")
            {
                targetColor = dictionary as PdfCosDictionaryContainer;
            }
            else
            {
                // Any existing /Kids array is replaced rather than appended to. The field ends up
                // with exactly one widget kid.
                styleMapper = new PdfCosArray();

                dictionary[PdfNames.Kids] = styleMapper;

                targetColor = new PdfCosDictionaryContainer();

                targetColor[PdfNames.Type] = PdfNames.Annot;
                targetColor[PdfNames.Subtype] = PdfNames.Widget;
                // /Parent must point back to the field so inherited keys such as /FT, /DA and /V
                // still resolve from the widget.
                targetColor[PdfNames.Parent] = dictionary;

                styleMapper.Add(targetColor);

                // Each call moves the key, removing it from the field. Afterwards the field holds
                // only field keys and the widget holds only annotation keys. Keys absent from the
                // field are skipped.
                MoveKey("/Type", dictionary, targetColor);
                MoveKey("/Subtype", dictionary, targetColor);
                MoveKey("/Rect", dictionary, targetColor);
                MoveKey("/AP", dictionary, targetColor);
                MoveKey("/AA", dictionary, targetColor);
                MoveKey("/AS", dictionary, targetColor);
                MoveKey("/F", dictionary, targetColor);
                MoveKey("/MK", dictionary, targetColor);
                MoveKey("/BS", dictionary, targetColor);
                MoveKey("/P", dictionary, targetColor);
            }

            return targetColor;
        }

        /// <summary>
        /// Moves one key from the source to the target dictionary. Nothing happens when the key is
        /// missing, so the target never receives a null entry.
        /// </summary>
        private static void MoveKey(string key, PdfCosDictionary source, PdfCosDictionary target)
        {
            PdfCosObject objects = source[key];

            if (objects != null)
            {
                source[key] = null;

                target[key] = objects;
            }
        }

        /// <summary>
        /// Finds the default appearance string, walking up /Parent because /DA is inheritable.
        /// Returns an empty string when no ancestor defines it.
        /// </summary>
        internal static string GetDefaultAppearance(PdfCosDictionary dictionary)
        {
            PdfCosDictionary resultsParent = dictionary[PdfNames.Parent] as PdfCosDictionary;
            string variable = dictionary.GetKeyValueAsString("/DA", "");

            while (variable == "" && resultsParent != null)
            {
                variable = resultsParent.GetKeyValueAsString("/DA", "");

                resultsParent = resultsParent[PdfNames.Parent] as PdfCosDictionary;
            }

            return variable;
        }

        /// <summary>
        /// Looks up a font resource by name in three places, in this order: the normal appearance
        /// stream's own /Resources, then /DR on the dictionary and each ancestor, then built-in
        /// Type1 fonts. May return null.
        /// </summary>
        internal static PdfCosDictionary FindFontResource(PdfCosDictionary dictionary, string fontName)
        {
            PdfCosDictionary columnsProcessor = null;

            PdfCosDictionary tempStyle = dictionary[PdfNames.AP] as PdfCosDictionary;

            if (tempStyle != null)
            {
                PdfCosDictionary fenceHelper = tempStyle[PdfNames.N] as PdfCosDictionary;

                if (fenceHelper != null)
                {
                    PdfCosDictionary boxesProvider = fenceHelper[PdfNames.Resources] as PdfCosDictionary;

                    if (boxesProvider != null)
                    {
                        PdfCosDictionary posImpl = boxesProvider[PdfNames.Font] as PdfCosDictionary;

                        if (posImpl != null)
                        {
                            columnsProcessor = posImpl[fontName] as PdfCosDictionary;
                        }
                    }
                }
            }

            // Fallback names tried in order against /DR. The requested name is tried first, so a
            // /DR entry for it beats a generic Helvetica entry. For example, a request for /TiRo
            // with only /Helv present in /DR returns the /Helv font.
            string[] varManager = new string[] { fontName, "/Helv", "/Helvetica" };
            int i = 0;
            PdfCosDictionary widgetImpl;
            PdfCosDictionary templateProcessor;

            do
            {
                // The /Parent walk restarts from the field for every candidate name. A name found
                // on a distant ancestor therefore beats a later fallback name on the field itself.
                widgetImpl = dictionary;

                // Skips the /DR search when the appearance stream already supplied the font.
                if (columnsProcessor == null)
                {
                    while (widgetImpl != null)
                    {
                        templateProcessor = widgetImpl[PdfNames.DR] as PdfCosDictionary;

                        if (templateProcessor != null)
                        {
                            PdfCosDictionary keyManager = templateProcessor[PdfNames.Font] as PdfCosDictionary;

                            if (keyManager != null)
                            {
                                columnsProcessor = keyManager.GetKeyValueAsDictionary(varManager[i], null) as PdfCosDictionary;
                            }
                        }

                        if (columnsProcessor != null)
                        {
                            break;
                        }

                        widgetImpl = widgetImpl[PdfNames.Parent] as PdfCosDictionary;
                    }
                }

                if (columnsProcessor != null)
                {
                    break;
                }

                i++;
            } while (i != varManager.Length);

            // This is reached only when no resource was found. Only Helvetica-like and
            // Courier-like names get a synthesized standard font; any other name leaves the result
            // null.
            if (columnsProcessor == null)
            {
                switch (fontName)
                {
                    case "/Arial":
                    case "/ArialMT":
                    case "/Helv":
                    case "/Helvetica":
                        columnsProcessor = new PdfCosDictionaryContainer();

                        columnsProcessor[PdfNames.Type] = PdfNames.Font;
                        columnsProcessor[PdfNames.Subtype] = PdfNames.Type1;
                        columnsProcessor[PdfNames.Encoding] = PdfNames.WinAnsiEncoding;
                        columnsProcessor[PdfNames.BaseFont] = PdfNames.Helvetica;
                        break;

                    case "/Cour":
                    case "/Courier":
                        columnsProcessor = new PdfCosDictionaryContainer();

                        columnsProcessor[PdfNames.Type] = PdfNames.Font;
                        columnsProcessor[PdfNames.Subtype] = PdfNames.Type1;
                        columnsProcessor[PdfNames.Encoding] = PdfNames.WinAnsiEncoding;
                        columnsProcessor[PdfNames.BaseFont] = PdfNames.Courier;
                        break;
                }
            }

            return columnsProcessor;
        }

        /// <summary>
        /// Builds a detached copy of a field with everything inherited from its ancestors merged
        /// in. /T becomes the fully qualified dotted name. Returns null for null input and for
        /// trees where no /FT can be found.
        /// </summary>
        internal static PdfCosDictionary GetCosCopy(PdfCosDictionary dictionary)
        {
            if (dictionary == null)
            {
                return null;
            }

            PdfCosDictionaryContainer otherMap = new PdfCosDictionaryContainer(dictionary);

            // The copy is cut loose from the tree. Inheritance is resolved by copying values
            // instead of following /Parent.
            otherMap[PdfNames.Parent] = null;

            string result = dictionary.GetKeyValueAsString("/T", "");
            string emailHelper = dictionary.GetKeyValueAsString("/FT", "");

            PdfCosDictionary sheetResolver = dictionary[PdfNames.Parent] as PdfCosDictionary;

            while (sheetResolver != null)
            {
                if (emailHelper == "")
                {
                    emailHelper = sheetResolver.GetKeyValueAsString("/FT", "");
                }

                string vertexOptimizer = sheetResolver.GetKeyValueAsString("/T", "");

                // An ancestor without /T ends the walk. Its keys and any higher ancestors are not
                // merged.
                if (vertexOptimizer == "")
                {
                    break;
                }

                if (emailHelper == "")
                {
                    emailHelper = sheetResolver.GetKeyValueAsString("/FT", "");
                }

                // Builds the name from the leaf outward. For example, leaf "city" under "addr"
                // under "form" gives "addr.city" and then "form.addr.city". An empty leaf name
                // takes the parent's name without a leading dot.
                result = result != "" ? vertexOptimizer + "." + result : vertexOptimizer;

                string[] trackManager = sheetResolver.Keys;

                foreach (string keyHelper in trackManager)
                {
                    if (keyHelper != "/Kids" && keyHelper != "/Parent")
                    {
                        // Closer dictionaries win. A key is copied from an ancestor only when
                        // nothing nearer set it, and the value is copied through Clone.
                        if (otherMap[keyHelper] == null)
                        {
                            otherMap[keyHelper] = sheetResolver[keyHelper].Clone();
                        }
                        else if (keyHelper == "/AA" || sheetResolver[PdfNames.AA] != null)
                        {
                            PdfCosDictionary accountManager = otherMap[PdfNames.AA] as PdfCosDictionary;

                            if (accountManager == null)
                            {
                                accountManager = new PdfCosDictionary();
                            }

                            PdfCosDictionary permissionMap = sheetResolver[PdfNames.AA] as PdfCosDictionary;
                            string[] variableOptions = permissionMap.Keys;

                            foreach (string otherManager in variableOptions)
                            {
                                accountManager[otherManager] = permissionMap[otherManager].Clone();
                            }

                            if (accountManager.Count > 0)
                            {
                                otherMap[PdfNames.AA] = accountManager;
                            }
                        }
                    }
                }

                sheetResolver = sheetResolver[PdfNames.Parent] as PdfCosDictionary;
            }

            // Without any /FT along the chain the dictionary is not a terminal field, so the copy
            // is discarded.
            if (emailHelper != "")
            {
                otherMap[PdfNames.T] = new PdfCosString(result);
            }
            else
            {
                otherMap = null;
            }

            return otherMap;
        }

        /// <summary>
        /// Walks a /Kids or /Fields array depth-first and adds one field object per terminal field
        /// to the collection. Entries that are not dictionaries are ignored.
        /// </summary>
        internal static void AddFields(PdfCosArray kids, PdfFieldCollection fields)
        {
            for (int i = 0; i < kids.Length; i++)
            {
                PdfCosDictionary tempPath = kids[i] as PdfCosDictionary;

                if (tempPath != null)
                {
                    PdfCosArray elementHelper = tempPath[PdfNames.Kids] as PdfCosArray;
                    // A non-empty /Kids array alone does not make a dictionary a non-terminal
                    // node. Kids that are nameless widgets are its annotations, so the dictionary
                    // itself is the terminal field. Only the first kid is inspected.
                    bool messagesProvider = elementHelper != null && elementHelper.Length != 0;

                    if (messagesProvider)
                    {
                        PdfCosDictionary variableResolver = elementHelper[0] as PdfCosDictionary;
                        string settingServer = variableResolver.GetKeyValueAsString("/Subtype", "");
                        string manager = variableResolver.GetKeyValueAsString("/T", "");

                        if (settingServer == "/Widget" && manager.Length == 0)
                        {
                            messagesProvider = false;
                        }
                    }

                    if (messagesProvider)
                    {
                        AddFields(elementHelper, fields);
                    }
                    else
                    {
                        PdfField posResolver = CreateField(tempPath, false);

                        fields.AddInternal(posResolver);
                    }
                }
            }
        }

        /// <summary>
        /// Turns a dotted /T such as "a.b.c" on a new field into a chain of parent nodes "a" and
        /// "b". The field keeps only "c". Returns the topmost node, or the field itself when there
        /// is no dot.
        /// </summary>
        internal static PdfCosDictionary CreateParentNodes(PdfCosDictionary dictionary)
        {
            string token = dictionary.GetKeyValueAsString("/T", "");
            string[] defPortion = token.Split('.');
            PdfCosDictionary messagesImpl = dictionary;

            // The leaf's name must be shortened before parents are built. Otherwise the full name
            // would repeat every segment.
            dictionary[PdfNames.T] = new PdfCosString(defPortion[defPortion.Length - 1]);

            for (int i = defPortion.Length - 2; i >= 0; i--)
            {
                PdfCosDictionaryContainer testVertex = new PdfCosDictionaryContainer();

                testVertex[PdfNames.T] = new PdfCosString(defPortion[i]);
                messagesImpl[PdfNames.Parent] = testVertex;

                // Each new parent holds exactly one kid, the node built just below it.
                PdfCosArray accountMapper = new PdfCosArray();

                accountMapper.Add(messagesImpl);

                testVertex[PdfNames.Kids] = accountMapper;

                messagesImpl = testVertex;
            }

            return messagesImpl;
        }

        /// <summary>
        /// Creates the typed field object that matches /FT and /Ff, inherited ones included, as
        /// GetCosCopy merges them. An unrecognised type yields a plain PdfField carrying only
        /// the name.
        /// </summary>
        internal static PdfField CreateField(PdfCosDictionary dictionary, bool initialize)
        {
            PdfCosDictionary inherited = GetCosCopy(dictionary) ?? dictionary;
            string messagesProcessor = inherited.GetKeyValueAsString("/FT", "");
            int templateProcessor = inherited.GetKeyValueAsInteger("/Ff", 0);
            PdfFieldType permissionMap = GetFieldType(messagesProcessor, templateProcessor);
            string eventOptimizer = dictionary.GetKeyValueAsString("/T", "");
            PdfField permissionOptimizer = null;

            switch (permissionMap)
            {
                case PdfFieldType.TextBox:
                    permissionOptimizer = new PdfTextBoxField(eventOptimizer, dictionary, initialize);
                    break;

                case PdfFieldType.PushButton:
                    permissionOptimizer = new PdfPushButtonField(eventOptimizer, dictionary, initialize);
                    break;

                case PdfFieldType.CheckBox:
                    permissionOptimizer = new PdfCheckBoxField(eventOptimizer, dictionary, initialize);
                    break;

                case PdfFieldType.RadioButton:
                    permissionOptimizer = new PdfRadioButtonField(eventOptimizer, dictionary, initialize);
                    break;

                case PdfFieldType.ComboBox:
                    permissionOptimizer = new PdfComboBoxField(eventOptimizer, dictionary, initialize);
                    break;

                case PdfFieldType.ListBox:
                    permissionOptimizer = new PdfListBoxField(eventOptimizer, dictionary, initialize);
                    break;

                case PdfFieldType.Signature:
                    permissionOptimizer = new PdfSignatureField(eventOptimizer, dictionary, initialize);
                    break;

                case PdfFieldType.Unknown:
                    permissionOptimizer = new PdfField(eventOptimizer);
                    break;
            }

            return permissionOptimizer;
        }

        /// <summary>
        /// Maps a field type and its flags to a field kind. Pushbutton takes precedence over Radio
        /// for /Btn. A /Btn with neither flag is a checkbox. Missing or unknown /FT gives Unknown.
        /// </summary>
        private static PdfFieldType GetFieldType(string fieldType, int flags)
        {
            PdfFieldType check = PdfFieldType.Unknown;

            if (fieldType == "/Tx")
            {
                check = PdfFieldType.TextBox;
            }
            if (fieldType == "/Btn" && (flags & PushButtonFlag) == PushButtonFlag)
            {
                check = PdfFieldType.PushButton;
            }
            if (fieldType == "/Btn" && (flags & PushButtonFlag) != PushButtonFlag && (flags & RadioFlag) != RadioFlag)
            {
                check = PdfFieldType.CheckBox;
            }
            if (fieldType == "/Btn" && (flags & PushButtonFlag) != PushButtonFlag && (flags & RadioFlag) == RadioFlag)
            {
                check = PdfFieldType.RadioButton;
            }
            if (fieldType == "/Ch" && (flags & ComboFlag) == ComboFlag)
            {
                check = PdfFieldType.ComboBox;
            }
            if (fieldType == "/Ch" && (flags & ComboFlag) != ComboFlag)
            {
                check = PdfFieldType.ListBox;
            }
            if (fieldType == "/Sig")
            {
                check = PdfFieldType.Signature;
            }
            return check;
        }

        /// <summary>
        /// Returns a substitute font chosen by the category that PartitionScope.DeployBookmark
        /// gives for the text. Substitutes are cached in the dictionary under keys
        /// "Font:&lt;name&gt;" and shared across calls. Empty or null text, or category 0, returns
        /// the input font.
        /// </summary>
        internal static PdfFont GetSubstituteFont(PdfFont font, string text, Dictionary<string, object> fontCache)
        {
            PdfFont distance = font;
            if (!String.IsNullOrEmpty(text))
            {
                switch (PdfStringTools.DetectScript(text))
                {
                    case 0:
                        break;

                    case 1:

                        PdfStandardFont codeHelper = font as PdfStandardFont;

                        if (codeHelper != null)
                        {
                            // Any standard face not listed below is mapped to Arial.
                            string parser = "Arial";

                            switch (codeHelper.FontFace)
                            {
                                case PdfStandardFontFace.Helvetica:
                                    parser = "Arial";
                                    break;

                                case PdfStandardFontFace.Courier:
                                    parser = "Courier New";
                                    break;

                                case PdfStandardFontFace.TimesRoman:
                                    parser = "Times New Roman";
                                    break;
                            }

                            if (fontCache.ContainsKey("Font:" + parser))
                            {
                                // A cached substitute keeps the size it was created with. The size
                                // of this font is not reapplied.
                                distance = fontCache["Font:" + parser] as PdfTrueTypeFont;
                            }
                            else
                            {
                                Stream testProvider = TrueTypeFontProgram.OpenInstalledFont(parser, 0);

                                if (testProvider == null)
                                {
                                    // When no font stream is available this leaves the switch, and
                                    // the standard font is returned unchanged.
                                    break;
                                }

                                distance = new PdfTrueTypeFont(testProvider, 10, true, true);

                                distance.Size = font.Size;

                                testProvider = null;
                                fontCache["Font:" + parser] = distance;
                            }
                        }
                        else
                        {
                            PdfTrueTypeFont mapProcessor = font as PdfTrueTypeFont;

                            // Only TrueType fonts with IsSimpleFont set are replaced. They are cached
                            // by BaseFontWithoutSubsetTag so each source font is substituted once.
                            if (mapProcessor != null && mapProcessor.IsSimpleFont)
                            {
                                if (fontCache.ContainsKey("Font:" + mapProcessor.BaseFontWithoutSubsetTag))
                                {
                                    distance = fontCache["Font:" + mapProcessor.BaseFontWithoutSubsetTag] as PdfTrueTypeFont;
                                }
                                else
                                {
                                    distance = mapProcessor.Duplicate();

                                    fontCache["Font:" + mapProcessor.BaseFontWithoutSubsetTag] = distance;
                                }
                            }
                        }

                        break;

                    case 2:
                        // A font already backed by IdentityEncoding is kept as is. Otherwise a
                        // shared CjkStandardFont font is made for this category. Cases 3 and 4
                        // follow the same pattern with their own cache keys.
                        if (font.FontEncoding != null && font.FontEncoding is IdentityEncoding)
                        {
                            distance = font;
                        }
                        else if (fontCache.ContainsKey("Font:HanyangSystemsGothicMedium"))
                        {
                            distance = fontCache["Font:HanyangSystemsGothicMedium"] as CjkStandardFont;
                        }
                        else
                        {
                            distance = new CjkStandardFont(CjkFontFace.HanyangSystemsGothicMedium, font.Size);
                            fontCache["Font:HanyangSystemsGothicMedium"] = distance;
                        }
                        break;

                    case 3:
                        if (font.FontEncoding != null && font.FontEncoding is IdentityEncoding)
                        {
                            distance = font;
                        }
                        else if (fontCache.ContainsKey("Font:SinoTypeSongLight"))
                        {
                            distance = fontCache["Font:SinoTypeSongLight"] as CjkStandardFont;
                        }
                        else
                        {
                            distance = new CjkStandardFont(CjkFontFace.SinoTypeSongLight, font.Size);
                            fontCache["Font:SinoTypeSongLight"] = distance;
                        }
                        break;

                    case 4:
                        if (font.FontEncoding != null && font.FontEncoding is IdentityEncoding)
                        {
                            distance = font;
                        }
                        else if (fontCache.ContainsKey("Font:KozMinProVIRegular"))
                        {
                            distance = fontCache["Font:KozMinProVIRegular"] as CjkStandardFont;
                        }
                        else
                        {
                            distance = new CjkStandardFont(CjkFontFace.KozMinProVIRegular, font.Size);
                            fontCache["Font:KozMinProVIRegular"] = distance;
                        }
                        break;
                }
            }

            return distance;
        }

        #endregion Form Field Helpers
    }
}
