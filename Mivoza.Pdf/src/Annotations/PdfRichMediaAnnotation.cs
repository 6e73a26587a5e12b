/*
 * Wraps a rich media annotation dictionary and keeps its settings and content wrapper objects
 * linked to the /RichMediaSettings and /RichMediaContent entries. The Flash payload and file name
 * live on the first asset of the content, and the payload setter also links a configuration
 * instance to that asset. The appearance is generated from a placeholder form stored under /MK /I.
 * For a loaded annotation that already had an appearance, the appearance is kept and only its
 * matrix is refreshed. Activation and deactivation conditions pass through the settings object.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Annotations;

public class PdfRichMediaAnnotation : PdfAnnotation
{
    /// <summary>
    /// Holds the same dictionary that is stored under /RichMediaSettings whenever that entry is set
    /// through this class.
    /// </summary>
    private PdfRichMediaSettings richMediaSettings;

    private PdfRichMediaContent richMediaContent;

    /// <summary>
    /// Form drawn as the generated normal appearance and stored under /MK /I.
    /// </summary>
    private PdfFormXObject placeholder;

    /// <summary>
    /// Both the content and settings dictionaries are attached right away. No appearance is drawn
    /// until a placeholder is set.
    /// </summary>
    public PdfRichMediaAnnotation()
    {
        AnnotationDictionary[PdfNames.Subtype] = PdfNames.RichMedia;
        annotationType = PdfAnnotationType.RichMedia;
        richMediaContent = new PdfRichMediaContent();
        AnnotationDictionary[PdfNames.RichMediaContent] = richMediaContent.CosDictionary;
        richMediaSettings = new PdfRichMediaSettings();
        AnnotationDictionary[PdfNames.RichMediaSettings] = richMediaSettings.CosDictionary;
    }

    internal PdfRichMediaAnnotation(PdfCosDictionary dictionary)
        : base(dictionary)
    {
        annotationType = PdfAnnotationType.RichMedia;
        // A missing settings entry is created and stored, so Settings is not null after loading.
        // Content is left null when absent, and the FlashPayload setter creates it later.
        if (AnnotationDictionary[PdfNames.RichMediaSettings] is PdfCosDictionary settings)
        {
            richMediaSettings = new PdfRichMediaSettings(settings);
        }
        else
        {
            richMediaSettings = new PdfRichMediaSettings();
            AnnotationDictionary[PdfNames.RichMediaSettings] = richMediaSettings.CosDictionary;
        }

        if (AnnotationDictionary[PdfNames.RichMediaContent] is PdfCosDictionary contentNode)
        {
            richMediaContent = new PdfRichMediaContent(contentNode);
        }

        // The placeholder is taken only when /MK exists and its /I entry is a stream.
        if (AnnotationDictionary[PdfNames.MK] is PdfCosDictionary pdfCosDictionary)
        {
            if (pdfCosDictionary[PdfNames.I] is PdfCosStream streamNode)
            {
                placeholder = new PdfFormXObject(streamNode);
            }
        }

        // A loaded file that already has an appearance is kept as is. GenerateAppearance then only updates
        // its matrix and does not redraw it.
        if (appearance != null)
        {
            isStandardAppearance = false;
        }
    }

    public PdfRichMediaSettings Settings
    {
        get
        {
            return richMediaSettings;
        }
        internal set
        {
            richMediaSettings = value;
            // Assigning null also writes null under /RichMediaSettings. The condition setters
            // later create fresh settings if needed.
            AnnotationDictionary[PdfNames.RichMediaSettings] = richMediaSettings?.CosDictionary;
        }
    }

    public PdfRichMediaContent RichMediaContent
    {
        get
        {
            return richMediaContent;
        }
        internal set
        {
            // Only the field changes here. The /RichMediaContent entry in the dictionary is not
            // rewritten.
            richMediaContent = value;
        }
    }

    public byte[] FlashPayload
    {
        get
        {
            byte[] result = null;
            // The payload is read from the embedded file stream of the first asset. The result is
            // null when there is no content, no assets or no embedded file.
            if (richMediaContent != null && richMediaContent.Assets != null && richMediaContent.Assets.Count > 0 && richMediaContent.Assets[0].FileSpecification.EmbeddedFiles != null)
            {
                result = richMediaContent.Assets[0].FileSpecification.EmbeddedFiles.FileStream.Data;
            }

            return result;
        }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException("FlashPayload", "FlashPayload data cannot be null.");
            }

            if (richMediaContent == null)
            {
                richMediaContent = new PdfRichMediaContent();
                AnnotationDictionary[PdfNames.RichMediaContent] = richMediaContent.CosDictionary;
            }

            PdfRichMediaAsset pdfRichMediaAsset = new PdfRichMediaAsset("FlashData", value);
            // The first asset is replaced, or a new collection is created to hold it. Assets after
            // the first are left in place.
            if (richMediaContent.Assets == null || richMediaContent.Assets.Count == 0)
            {
                richMediaContent.Assets = new PdfRichMediaAssetCollection();
                richMediaContent.Assets.Add(pdfRichMediaAsset);
            }
            else
            {
                richMediaContent.Assets[0] = new PdfRichMediaAsset("FlashData", value);
            }

            // Each call appends a configuration, but the new instance and the asset link go on
            // configuration 0. After two calls there are two configurations, configuration 0 holds
            // two instances, and instance 0 points at the newest asset.
            richMediaContent.Configurations.Add(new PdfRichMediaConfiguration());
            richMediaContent.Configurations[0].Instances.Add(new PdfRichMediaInstance());
            richMediaContent.Configurations[0].Instances[0].Asset = richMediaContent.Assets[0];
        }
    }

    public PdfRichMediaActivationCondition ActivationCondition
    {
        get
        {
            // Defaults to explicit activation when there are no settings or no MediaActivation
            // entry.
            PdfRichMediaActivationCondition result = PdfRichMediaActivationCondition.ExplicitActivation;
            if (richMediaSettings != null && richMediaSettings.MediaActivation != null)
            {
                result = richMediaSettings.MediaActivation.ActivationCondition;
            }

            return result;
        }
        set
        {
            if (richMediaSettings == null)
            {
                richMediaSettings = new PdfRichMediaSettings();
                AnnotationDictionary[PdfNames.RichMediaSettings] = richMediaSettings.CosDictionary;
            }

            richMediaSettings.MediaActivation.ActivationCondition = value;
        }
    }

    public PdfRichMediaDeactivationCondition DeactivationCondition
    {
        get
        {
            PdfRichMediaDeactivationCondition result = PdfRichMediaDeactivationCondition.ExplicitDeactivation;
            if (richMediaSettings != null)
            {
                result = richMediaSettings.MediaDeactivation.DeactivationCondition;
            }

            return result;
        }
        set
        {
            if (richMediaSettings == null)
            {
                richMediaSettings = new PdfRichMediaSettings();
                AnnotationDictionary[PdfNames.RichMediaSettings] = richMediaSettings.CosDictionary;
            }

            richMediaSettings.MediaDeactivation.DeactivationCondition = value;
        }
    }

    public PdfFormXObject Placeholder
    {
        get
        {
            return placeholder;
        }
        set
        {
            // The setter does nothing when the same reference is assigned again. Otherwise it
            // writes or clears /MK /I, and /MK itself is dropped once clearing leaves it empty.
            if (placeholder != value)
            {
                placeholder = value;
                if (placeholder != null)
                {
                    if (!(AnnotationDictionary[PdfNames.MK] is PdfCosDictionary pdfCosDictionary))
                    {
                        pdfCosDictionary = new PdfCosDictionary();
                        AnnotationDictionary[PdfNames.MK] = pdfCosDictionary;
                    }

                    pdfCosDictionary[PdfNames.I] = placeholder.ContentStreamContainer;
                }
                else if (AnnotationDictionary[PdfNames.MK] is PdfCosDictionary pdfCosDictionary2)
                {
                    pdfCosDictionary2[PdfNames.I] = null;
                    if (pdfCosDictionary2.Count == 0)
                    {
                        AnnotationDictionary[PdfNames.MK] = null;
                    }
                }

                // Switching back to the standard appearance means a placeholder change replaces an
                // appearance that was loaded from the file.
                isStandardAppearance = true;
                GenerateAppearance();
            }
        }
    }

    /// <summary>
    /// In standard mode, the placeholder is stretched to the Rectangle size. VisualRectangle is the
    /// fallback, and 0 by 0 is used when neither exists. Without a placeholder, NormalAppearance is
    /// cleared.
    /// </summary>
    internal override void GenerateAppearance()
    {
        if (isStandardAppearance)
        {
            if (placeholder != null)
            {
                double width = 0.0;
                double height = 0.0;
                if (Rectangle != null)
                {
                    width = Rectangle.Width;
                    height = Rectangle.Height;
                }
                else if (VisualRectangle != null)
                {
                    width = VisualRectangle.Width;
                    height = VisualRectangle.Height;
                }

                PdfAnnotationAppearance pdfAnnotationAppearance = new PdfAnnotationAppearance(width, height);
                pdfAnnotationAppearance.Graphics.DrawFormXObject(placeholder, 0.0, 0.0, pdfAnnotationAppearance.Width, pdfAnnotationAppearance.Height);
                NormalAppearance = pdfAnnotationAppearance;
            }
            else
            {
                NormalAppearance = null;
            }
        }
        else
        {
            // A loaded appearance keeps its content, and only its /Matrix is refreshed from
            // GetAppearanceMatrix.
            PdfCosArray pdfCosArray = GetAppearanceMatrix();
            appearance.ContentStreamContainer[PdfNames.Matrix] = pdfCosArray;
        }
    }

    public string FlashFile
    {
        get
        {
            // Returns an empty string rather than null when there is no first asset with an
            // embedded file.
            string result = "";
            if (richMediaContent != null && richMediaContent.Assets != null && richMediaContent.Assets.Count > 0 && richMediaContent.Assets[0].FileSpecification != null && richMediaContent.Assets[0].FileSpecification.EmbeddedFiles != null)
            {
                result = richMediaContent.Assets[0].FileSpecification.FileName;
            }

            return result;
        }
        set
        {
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentNullException("FlashFile", "FlashFile cannot be null or empty.");
            }

            // The setter needs an existing first asset and gives its file specification and its
            // asset the same name.
            richMediaContent.Assets[0].FileSpecification.FileName = value;
            richMediaContent.Assets[0].AssetName = value;
        }
    }
}
