/*
 * Wraps an optional content group dictionary and exposes its name and its view, print and export
 * usage settings as enums. Each of those three state properties reads a nested path under the
 * group's Usage dictionary and falls back to a default when any step is missing; its setter writes
 * only that path, creating dictionaries on demand. DefaultState, Locked and ResourceName are held
 * in fields only, and nothing here writes them into the dictionary. Groups built from a parsed
 * dictionary keep that dictionary by reference, so edits go straight into that object.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Graphics.OptionalContent
{
    public class PdfOptionalContentGroup
    {
        /// <summary>
        /// This is the backing dictionary every property reads and writes; the group list puts this
        /// same object into its OCG array.
        /// </summary>
        private PdfCosDictionary cosDictionary;

        /// <summary>
        /// Null for groups wrapped from an existing dictionary; only the public constructor
        /// generates one.
        /// </summary>
        private string resourceName;

        private PdfOptionalContentGroupDefaultState defaultState;

        private bool locked;

        public PdfOptionalContentGroup()
        {
            // The name is "/OCG_" followed by the Guid's 32 hex digits without hyphens, giving
            // each new group a distinct resource name.
            this.resourceName = "/OCG_" + System.Guid.NewGuid().ToString("N");
            this.cosDictionary = new PdfCosDictionaryContainer();
            this.cosDictionary[PdfNames.Type] = PdfNames.OCG;
            this.defaultState = PdfOptionalContentGroupDefaultState.On;
            this.locked = false;
        }

        internal PdfOptionalContentGroup(PdfCosDictionary cosDictionary)
        {
            this.cosDictionary = cosDictionary;
            // Wrapped groups report DefaultState None rather than On, and Locked stays false;
            // neither is read from the dictionary.
            this.defaultState = PdfOptionalContentGroupDefaultState.None;
        }

        internal PdfCosDictionary CosDictionary
        {
            get { return this.cosDictionary; }
            // Setting this swaps the object every property works on; the resource name and state
            // fields are left as they were.
            set { this.cosDictionary = value; }
        }

        internal string ResourceName
        {
            get { return this.resourceName; }
            set { this.resourceName = value; }
        }

        public string Name
        {
            // Returns null when the dictionary has no /Name entry.
            get { return this.cosDictionary.GetKeyValueAsString("/Name", null); }
            set 
            {
                // An empty name is rejected as well as null, both with ArgumentNullException.
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentNullException("Name");
                }

                this.cosDictionary[PdfNames.Name] = new PdfCosString(value);
            }
        }

        public PdfOptionalContentGroupDefaultState DefaultState
        {
            get { return this.defaultState; }
            set { this.defaultState = value; }
        }

        public bool Locked
        {
            get { return this.locked; }
            set { this.locked = value; }
        }

        public PdfOptionalContentGroupVisibilityState VisibilityState
        {
            get 
            {
                // Starts at VisibleWhenOn and changes only if Usage, View and a ViewState of "/ON"
                // or "/OFF" are all present; any other ViewState value also reads as
                // VisibleWhenOn.
                PdfOptionalContentGroupVisibilityState currentState = PdfOptionalContentGroupVisibilityState.VisibleWhenOn;
                // A missing or non-dictionary Usage entry is treated like no settings at all.
                PdfCosDictionary usageDictionary = this.cosDictionary[PdfNames.Usage] as PdfCosDictionary;
                if (usageDictionary != null)
                {
                    PdfCosDictionary viewDictionary = usageDictionary[PdfNames.View] as PdfCosDictionary;
                    if (viewDictionary != null)
                    {
                        string viewStateString = viewDictionary.GetKeyValueAsString("/ViewState", "");
                        if (viewStateString == "/ON")
                        {
                            currentState = PdfOptionalContentGroupVisibilityState.AlwaysVisible;
                        }
                        else if (viewStateString == "/OFF")
                        {
                            currentState = PdfOptionalContentGroupVisibilityState.NeverVisible;
                        }
                    }
                }

                return currentState;
            }

            set 
            {
                // Comparing with the computed state first makes a redundant set a no-op, so
                // setting VisibleWhenOn on a group without Usage creates nothing.
                if (value != this.VisibilityState)
                {
                    PdfCosDictionary usageDictionary = this.cosDictionary[PdfNames.Usage] as PdfCosDictionary;
                    if (usageDictionary == null)
                    {
                        // Usage is only created for the two explicit states; the default needs
                        // nothing written.
                        if (value == PdfOptionalContentGroupVisibilityState.AlwaysVisible || value == PdfOptionalContentGroupVisibilityState.NeverVisible)
                        {
                            usageDictionary = new PdfCosDictionary();
                            this.cosDictionary[PdfNames.Usage] = usageDictionary;
                        }
                    }

                    // The default state, VisibleWhenOn, removes the view entry but leaves an empty usage dictionary in
                    // place.
                    if (value == PdfOptionalContentGroupVisibilityState.VisibleWhenOn)
                    {
                        if (usageDictionary != null)
                        {
                            usageDictionary[PdfNames.View] = null;
                        }
                    }
                    else
                    {
                        // Only the two explicit states reach here, and they created the usage
                        // dictionary above when it was missing.
                        PdfCosDictionary viewDictionary = usageDictionary[PdfNames.View] as PdfCosDictionary;
                        // An existing View dictionary is reused, so any other keys it holds are
                        // kept.
                        if (viewDictionary == null)
                        {
                            viewDictionary = new PdfCosDictionary();
                            usageDictionary[PdfNames.View] = viewDictionary;
                        }

                        // Always visible is written as ON and never visible as OFF.
                        viewDictionary[PdfNames.ViewState] = value == PdfOptionalContentGroupVisibilityState.AlwaysVisible ? PdfNames.ON : PdfNames.OFF;
                    }
                }
            }
        }

        public PdfOptionalContentGroupPrintState PrintState
        {
            get 
            {
                // Defaults to PrintWhenVisible; only a PrintState read as "/ON" or "/OFF" under
                // Usage and Print changes it.
                PdfOptionalContentGroupPrintState currentState = PdfOptionalContentGroupPrintState.PrintWhenVisible;
                PdfCosDictionary usageDictionary = this.cosDictionary[PdfNames.Usage] as PdfCosDictionary;
                if (usageDictionary != null)
                {
                    PdfCosDictionary printDictionary = usageDictionary[PdfNames.Print] as PdfCosDictionary;
                    if (printDictionary != null)
                    {
                        string printStateString = printDictionary.GetKeyValueAsString("/PrintState", "");
                        if (printStateString == "/ON")
                        {
                            currentState = PdfOptionalContentGroupPrintState.AlwaysPrint;
                        }
                        else if (printStateString == "/OFF")
                        {
                            currentState = PdfOptionalContentGroupPrintState.NeverPrint;
                        }
                    }
                }

                return currentState;
            }

            set 
            {
                // Setting the value already in effect writes nothing, which avoids adding an empty
                // Usage dictionary.
                if (value != this.PrintState)
                {
                    PdfCosDictionary usageDictionary = this.cosDictionary[PdfNames.Usage] as PdfCosDictionary;
                    if (usageDictionary == null)
                    {
                        if (value == PdfOptionalContentGroupPrintState.AlwaysPrint || value == PdfOptionalContentGroupPrintState.NeverPrint)
                        {
                            usageDictionary = new PdfCosDictionary();
                            this.cosDictionary[PdfNames.Usage] = usageDictionary;
                        }
                    }

                    // The default state, PrintWhenVisible, clears only the print entry, keeping other usage settings.
                    if (value == PdfOptionalContentGroupPrintState.PrintWhenVisible)
                    {
                        if (usageDictionary != null)
                        {
                            usageDictionary[PdfNames.Print] = null;
                        }
                    }
                    else
                    {
                        // usageDictionary is non-null here, because an explicit state either found
                        // it or created it just above.
                        PdfCosDictionary printDictionary = usageDictionary[PdfNames.Print] as PdfCosDictionary;
                        if (printDictionary == null)
                        {
                            printDictionary = new PdfCosDictionary();
                            usageDictionary[PdfNames.Print] = printDictionary;
                        }

                        // For example, NeverPrint on a fresh group builds Usage, then Print, and
                        // stores PrintState OFF; the getter then reads "/OFF" and returns
                        // NeverPrint.
                        printDictionary[PdfNames.PrintState] = value == PdfOptionalContentGroupPrintState.AlwaysPrint ? PdfNames.ON : PdfNames.OFF;
                    }
                }
            }
        }

        public PdfOptionalContentGroupExportState ExportState
        {
            get 
            {
                // Same lookup as the other two states, along Usage, Export and ExportState,
                // defaulting to ExportWhenVisible.
                PdfOptionalContentGroupExportState currentState = PdfOptionalContentGroupExportState.ExportWhenVisible;
                PdfCosDictionary usageDictionary = this.cosDictionary[PdfNames.Usage] as PdfCosDictionary;
                if (usageDictionary != null)
                {
                    PdfCosDictionary exportDictionary = usageDictionary[PdfNames.Export] as PdfCosDictionary;
                    if (exportDictionary != null)
                    {
                        string exportStateString = exportDictionary.GetKeyValueAsString("/ExportState", "");
                        if (exportStateString == "/ON")
                        {
                            currentState = PdfOptionalContentGroupExportState.AlwaysExport;
                        }
                        else if (exportStateString == "/OFF")
                        {
                            currentState = PdfOptionalContentGroupExportState.NeverExport;
                        }
                    }
                }

                return currentState;
            }

            set 
            {
                // Redundant sets are skipped, so no Usage dictionary appears for a default value.
                if (value != this.ExportState)
                {
                    PdfCosDictionary usageDictionary = this.cosDictionary[PdfNames.Usage] as PdfCosDictionary;
                    if (usageDictionary == null)
                    {
                        if (value == PdfOptionalContentGroupExportState.AlwaysExport || value == PdfOptionalContentGroupExportState.NeverExport)
                        {
                            usageDictionary = new PdfCosDictionary();
                            this.cosDictionary[PdfNames.Usage] = usageDictionary;
                        }
                    }

                    // ExportWhenVisible drops only the Export entry; Usage and any view or print
                    // settings in it stay.
                    if (value == PdfOptionalContentGroupExportState.ExportWhenVisible)
                    {
                        if (usageDictionary != null)
                        {
                            usageDictionary[PdfNames.Export] = null;
                        }
                    }
                    else
                    {
                        // Reached only for AlwaysExport or NeverExport, which guarantee a Usage
                        // dictionary from the step above.
                        PdfCosDictionary exportDictionary = usageDictionary[PdfNames.Export] as PdfCosDictionary;
                        if (exportDictionary == null)
                        {
                            exportDictionary = new PdfCosDictionary();
                            usageDictionary[PdfNames.Export] = exportDictionary;
                        }

                        // AlwaysExport stores ON and NeverExport stores OFF, matching the strings
                        // the getter compares against.
                        exportDictionary[PdfNames.ExportState] = value == PdfOptionalContentGroupExportState.AlwaysExport ? PdfNames.ON : PdfNames.OFF;
                    }
                }
            }
        }
    }
}
