using System;

using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Pcl
{
    internal class MediaRendition
    {
        // pdf template dictionary container
        private PdfCosDictionaryContainer templateDictionaryContainer;

        // media deployment template dictionary
        private MediaClipData dictionary;

        // creates new template template dictionary
        internal MediaRendition()
            : this(new PdfCosDictionaryContainer())
        {
            // The Rendition type with subtype MR marks this as a media rendition; only the
            // parameterless constructor stamps these keys, so a wrapped existing dictionary keeps
            // whatever it already has.
            templateDictionaryContainer[PdfNames.Type] = PdfNames.Rendition;
            templateDictionaryContainer[PdfNames.S] = PdfNames.MR;
            // Assigning through the property, not the field, also stores the clip's dictionary
            // under C so the two stay linked from the start.
            MediaClip = new MediaClipData();
            // The setter writes only when the value differs from the getter's false default, so
            // nothing is added to P here.
            Continuous = false;
        }

        // creates template template wrapper for existing template dictionary
        internal MediaRendition(PdfCosDictionaryContainer templateDictionaryContainer)
        {
            // Wraps the given dictionary without touching its keys; the clip field stays null even
            // if the dictionary already holds a C entry.
            this.templateDictionaryContainer = templateDictionaryContainer;
        }

        // gets template template dictionary
        internal PdfCosDictionaryContainer DictionaryContainer
        {
            get { return templateDictionaryContainer; }
        }

        // gets or sets media template name
        internal string Name
        {
            // A missing N reads back as an empty string, so empty and absent cannot be told apart.
            get { return templateDictionaryContainer.GetKeyValueAsString("/N", ""); }
            set
            {
                if (value != null)
                {
                    templateDictionaryContainer[PdfNames.N] = new PdfCosString(value);
                }
                else
                {
                    // Assigning null through the indexer is relied on here to clear N.
                    templateDictionaryContainer[PdfNames.N] = null;
                }
            }
        }

        // gets or sets media clip dictionary container
        internal MediaClipData MediaClip
        {
            get { return dictionary; }
            set
            {
                dictionary = value;
                if (dictionary != null)
                {
                    // The rendition holds the clip's own container, so later edits through the
                    // clip object show up in this dictionary.
                    templateDictionaryContainer[PdfNames.C] = dictionary.DictionaryContainer;
                }
                else
                {
                    templateDictionaryContainer[PdfNames.C] = null;
                }
            }
        }

        // gets or set whether template media shall play continuous
        internal bool Continuous
        {
            get
            {
                // False is the answer whenever P, BE or C is missing.
                bool continuous = false;

                // determin if P exists
                PdfCosDictionary parameters = templateDictionaryContainer[PdfNames.P] as PdfCosDictionary;
                if (parameters != null)
                {
                    // determin if BE exists
                    PdfCosDictionary behavior = parameters[PdfNames.BE] as PdfCosDictionary;
                    if (behavior != null)
                    {
                        // retrieve C
                        continuous = behavior.GetKeyValueAsBool("/C", false);
                    }
                }

                return continuous;
            }
            set
            {
                // if value different
                if (value != Continuous)
                {
                    // determin if P exists
                    PdfCosDictionary parameters = templateDictionaryContainer[PdfNames.P] as PdfCosDictionary;
                    if (parameters == null)
                    {
                        parameters = new PdfCosDictionary();
                        templateDictionaryContainer[PdfNames.P] = parameters;
                    }

                    // determin if BE exists
                    PdfCosDictionary behavior = parameters[PdfNames.BE] as PdfCosDictionary;
                    if (behavior == null)
                    {
                        behavior = new PdfCosDictionary();
                        parameters[PdfNames.BE] = behavior;
                    }

                    // set C
                    behavior[PdfNames.C] = new PdfCosBoolean(value);
                }
            }
        }

        // gets or sets duration value
        internal double Duration
        {
            get
            {
                // -1 means no duration is recorded; it is returned when P, BE or D is missing,
                // when S is neither T nor F, or when T lacks V.
                double duration = -1.0;

                // determin if P exists
                PdfCosDictionary parameters = templateDictionaryContainer[PdfNames.P] as PdfCosDictionary;
                if (parameters != null)
                {
                    // determin if BE exists
                    PdfCosDictionary behavior = parameters[PdfNames.BE] as PdfCosDictionary;
                    if (behavior != null)
                    {
                        // determin if D exists
                        PdfCosDictionary durationDictionaryContainer = behavior[PdfNames.D] as PdfCosDictionary;
                        if (durationDictionaryContainer != null)
                        {
                            string durationLicense = durationDictionaryContainer.GetKeyValueAsString("/S", "");
                            // S of T means a timed duration kept in the T dictionary's V entry; S
                            // of F means zero.
                            if (durationLicense == "/T")
                            {
                                // determin if T exists
                                PdfCosDictionary timer = durationDictionaryContainer[PdfNames.T] as PdfCosDictionary;
                                if (timer != null)
                                {
                                    // retrieve V
                                    duration = timer.GetKeyValueAsNumber("/V", duration);
                                }
                            }
                            else if (durationLicense == "/F")
                            {
                                // this dictionary implies duration is desired to be zero
                                duration = 0.0;
                            }
                        }
                    }
                }

                return duration;
            }
            set
            {
                // -1 is the only negative value allowed, because it means remove the duration;
                // e.g. -0.5 throws while -1.0 clears D.
                if ((value < 0.0) && (value != -1.0))
                {
                    throw new ArgumentOutOfRangeException("Duration", "Duration cannot be less than 0.");
                }

                // if value different
                if (value != Duration)
                {
                    // determin if P exists
                    PdfCosDictionary parameters = templateDictionaryContainer[PdfNames.P] as PdfCosDictionary;
                    if (parameters == null)
                    {
                        parameters = new PdfCosDictionary();
                        templateDictionaryContainer[PdfNames.P] = parameters;
                    }

                    // determin if BE exists
                    PdfCosDictionary behavior = parameters[PdfNames.BE] as PdfCosDictionary;
                    if (behavior == null)
                    {
                        behavior = new PdfCosDictionary();
                        parameters[PdfNames.BE] = behavior;
                    }

                    // determin if D exists
                    PdfCosDictionary durationDictionaryContainer = behavior[PdfNames.D] as PdfCosDictionary;
                    if (durationDictionaryContainer == null)
                    {
                        // Clearing a duration that was never stored needs no D dictionary.
                        if (value != -1.0)
                        {
                            durationDictionaryContainer = new PdfCosDictionary();
                            behavior[PdfNames.D] = durationDictionaryContainer;
                        }
                    }
                    else
                    {
                        if (value == -1.0)
                        {
                            durationDictionaryContainer = null;
                            // The local is nulled along with the entry so the writes below are
                            // skipped.
                            behavior.RemoveKey("/D");
                        }
                    }

                    if (durationDictionaryContainer != null)
                    {
                        // Zero is stored as S of F with T cleared, matching how the getter reads
                        // it back as 0.
                        if (value == 0.0)
                        {
                            durationDictionaryContainer[PdfNames.S] = PdfNames.F;
                            durationDictionaryContainer[PdfNames.T] = null;
                        }
                        else
                        {
                            durationDictionaryContainer[PdfNames.S] = PdfNames.T;

                            // determin if T exists
                            PdfCosDictionary timer = durationDictionaryContainer[PdfNames.T] as PdfCosDictionary;
                            if (timer == null)
                            {
                                // make one
                                timer = new PdfCosDictionary();
                                // A new timer gets its own S key set to the name S; an existing
                                // timer keeps its keys and only V is replaced.
                                timer[PdfNames.S] = PdfNames.S;
                                durationDictionaryContainer[PdfNames.T] = timer;
                            }

                            // set V
                            timer[PdfNames.V] = new PdfCosNumber(value);
                        }
                    }
                }
            }
        }
    }
}
