/*
 * Wraps an output intent dictionary, exposing its /S subtype, condition strings and destination
 * ICC profile as properties that read and write the dictionary directly. The profile is held as a
 * PdfIccColorSpace built around the /DestOutputProfile stream at construction, and it is written
 * back as that stream when assigned. A new intent gets /Type /OutputIntent and the identifier
 * "Custom", since the identifier setter rejects null or empty text.
 */
using System;
 
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf
{
    /// <summary>
    /// Represents output intent colorant associated with <see cref="PdfFixedDocument"/>.
    /// </summary>
    public class PdfOutputIntent
    {
        private PdfCosDictionary dictionary;
        private PdfIccColorSpace colorSpace;

        /// <summary>
        /// Represents output intent colorant associated with <see cref="PdfFixedDocument"/>.
        /// </summary>
        public PdfOutputIntent()
            : this(new PdfCosDictionaryContainer())
        {
            this.dictionary[PdfNames.Type] = PdfNames.OutputIntent;
            OutputConditionIdentifier = "Custom";
        }

        internal PdfOutputIntent(PdfCosDictionary dictionary)
        {
            this.dictionary = dictionary;

            // The profile stream is wrapped in an [/ICCBased profile] array because
            // PdfIccColorSpace is built from that array form; an absent or non-dictionary entry
            // leaves the color space null.
            PdfCosDictionary iccprofile = dictionary[PdfNames.DestOutputProfile] as PdfCosDictionary;
            if (iccprofile != null)
            {
                PdfCosArray array = new PdfCosArray();
                array.Add(PdfNames.ICCBased);
                array.Add(iccprofile);
                colorSpace = new PdfIccColorSpace(array);
            }
        }

        internal PdfCosDictionary CosDictionary
        {
            get
            {
                return dictionary;
            }
            set
            {
                dictionary = value;
            }
        }

        /// <summary>
		/// Represents output intent type.
        /// </summary>
		public PdfOutputIntentType Type
        {
            get
            {
				PdfOutputIntentType type = PdfOutputIntentType.Unknown;
 
			    // A missing /S reads as an empty string and yields Unknown; names are compared
			    // with their leading slash.
			    string outputType = dictionary.GetKeyValueAsString("/S", "");
			    switch (outputType)
				{
					// Any subtype other than these two also reads as Unknown.
					case "/GTS_PDFX":
						type = PdfOutputIntentType.PdfX;
						break;

					case "/GTS_PDFA1":
						type = PdfOutputIntentType.PdfA1;
						break;
				}

                return type;
            }
            set
            {
                // Unknown has no name to write, so it is rejected; enum values the switch does not
                // handle leave /S unchanged.
                if (value == PdfOutputIntentType.Unknown)
                {
					throw new ArgumentOutOfRangeException("Type", "Output intent type cannot be unknown.");
                }
    
				switch (value)
				{
					case PdfOutputIntentType.PdfA1:
						dictionary[PdfNames.S] = PdfNames.GTS_PDFA1;
						break;

					case PdfOutputIntentType.PdfX:
						dictionary[PdfNames.S] = PdfNames.GTS_PDFX;
						break;
				}
            }
        }

        /// <summary>
        /// Represents the human-readable text describing of the intented printing condition.
        /// </summary>
        public string OutputCondition
        {
            get
            {
                return dictionary.GetKeyValueAsString("/OutputCondition", null);
            }
            set
            {
                if (value == null)
                {
                    dictionary[PdfNames.OutputCondition] = null;
                }
                else
                {
                    dictionary[PdfNames.OutputCondition] = new PdfCosString(value);
                }
            }
        }

        /// <summary>
        /// Represents <paramref name="OutputConditionIdentifier"/>.
        /// </summary>
        public string OutputConditionIdentifier
        {
            get
            {
                return dictionary.GetKeyValueAsString("/OutputConditionIdentifier", null);
            }
            set
            {
                // Empty text is rejected as well as null, so the identifier cannot be removed
                // through this property.
                if (String.IsNullOrEmpty(value))
                {
                    throw new ArgumentNullException("OutputConditionIdentified");
                }

                dictionary[PdfNames.OutputConditionIdentifier] = new PdfCosString(value);
            }
        }

        /// <summary>
        /// Represents <paramref name="RegistryName"/>.
        /// </summary>
        public string RegistryName
        {
            get
            {
                return dictionary.GetKeyValueAsString("/RegistryName", null);
            }
            set
            {
                if (value == null)
                {
                    dictionary[PdfNames.RegistryName] = null;
                }
                else
                {
                    dictionary[PdfNames.RegistryName] = new PdfCosString(value);
                }
            }
        }

        /// <summary>
        /// Represents <paramref name="Info"/>.
        /// </summary>
        public string Info
        {
            get
            {
                return dictionary.GetKeyValueAsString("/Info", null);
            }
            set
            {
                if (value == null)
                {
                    dictionary[PdfNames.Info] = null;
                }
                else
                {
                    dictionary[PdfNames.Info] = new PdfCosString(value);
                }
            }
        }

        /// <summary>
        /// Represents ICC profile data associated with <see cref="PdfOutputIntent"/>.
        /// </summary>
        public PdfIccColorSpace DestinationOutputProfile
        {
            get
            {
                return colorSpace;
            }
            set
            {
                colorSpace = value;

                if (colorSpace == null)
                {
                    dictionary[PdfNames.DestOutputProfile] = null;
                }
                else
                {
                    // Element 1 of the [/ICCBased stream] array is the profile stream itself, so a
                    // profile built by the constructor writes back the same dictionary it was read
                    // from.
                    dictionary[PdfNames.DestOutputProfile] = colorSpace.CosArray[PdfConstants.IntegerOne];
                }
            }
        }
    }
}
