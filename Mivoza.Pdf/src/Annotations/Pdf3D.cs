using System.Diagnostics.CodeAnalysis;
using System.Text;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Annotations
{
    /// <summary>
    /// Represents the entity 3D.
    /// </summary>
    public abstract class Pdf3DEntity
    {
        /// <summary>
        /// Every 3D entity wraps one PDF dictionary. The parameterless constructor creates a fresh
        /// one.
        /// </summary>
        private PdfCosDictionary _Root;

        /// <summary>
        /// Creates an instance of Pdf3DEntity class.
        /// </summary>
        public Pdf3DEntity()
        {
            _Root = new PdfCosDictionaryContainer();
        }

        /// <summary>
        /// Creates an instance of Pdf3DEntity class and assigns existing root.
        /// </summary>
        internal Pdf3DEntity(PdfCosDictionary root)
        {
            _Root = root;
        }

        /// <summary>
        /// Gets Pdf structure root.
        /// </summary>
        internal PdfCosDictionary Root
        {
            get
            {
                return _Root;
            }
            set
            {
                _Root = value;
            }
        }
    }

    /// <summary>
    /// Represents the 3d activation.
    /// </summary>
    public class Pdf3DActivation : Pdf3DEntity
    {
        /// <summary>
        /// Creates an instance of Pdf3DActivation class.
        /// </summary>
        public Pdf3DActivation()
        {
            // Going through the setters writes every entry explicitly, also those that match
            // what an absent entry reads as.
            this.ActivationMode = Pdf3DActivationMode.ExplicitActivation;
            this.ActivationState = Pdf3DActivationState.Live;
            this.DeactivationMode = Pdf3DDeactivationMode.PageInvisible;
            this.DeactivationState = Pdf3DDeactivationState.Uninstantiated;
            this.ShowToolbar = true;
            this.ShowUserInterface = false;
        }

        /// <summary>
        /// Creates an instance of Pdf3DActivation class and assigns existing root.
        /// </summary>
        internal Pdf3DActivation(PdfCosDictionary root)
            : base(root)
        {
        }

        /// <summary>
        /// Gets or sets manner in which the enclosing annotation is activated.
        /// </summary>
        public Pdf3DActivationMode ActivationMode
        {
            get
            {
                Pdf3DActivationMode result = Pdf3DActivationMode.ExplicitActivation;
                // A missing or unknown /A reads as ExplicitActivation.
                string iString = this.Root.GetKeyValueAsString("/A", "");
                switch (iString)
                {
                    case "/PO":
                        result = Pdf3DActivationMode.PageOpen;
                        break;
                    case "/PV":
                        result = Pdf3DActivationMode.PageVisible;
                        break;
                    case "/XA":
                        result = Pdf3DActivationMode.ExplicitActivation;
                        break;
                }
                return result;
            }
            set
            {
                string iValue = "/XA";
                switch (value)
                {
                    case Pdf3DActivationMode.ExplicitActivation:
                        iValue = "/XA";
                        break;
                    case Pdf3DActivationMode.PageOpen:
                        iValue = "/PO";
                        break;
                    case Pdf3DActivationMode.PageVisible:
                        iValue = "/PV";
                        break;
                }
                this.Root[PdfNames.A] = PdfNames.GetMatchingName(iValue);
            }
        }

        /// <summary>
        /// Gets or sets the 3d artwork state i.e. whether the artwork is instantiated or not when the annotation becomes live.
        /// </summary>
        public Pdf3DActivationState ActivationState
        {
            get
            {
                // A missing /AIS counts as /L. Any other value, not only /I, reads as
                // Instantiated.
                string iValue = this.Root.GetKeyValueAsString("/AIS", "/L");
                Pdf3DActivationState result = (iValue == "/L") ? Pdf3DActivationState.Live : Pdf3DActivationState.Instantiated;
                return result;
            }
            set
            {
                string iValue = (value == Pdf3DActivationState.Live) ? "/L" : "/I";
                this.Root[PdfNames.AIS] = PdfNames.GetMatchingName(iValue);
            }
        }

        /// <summary>
        /// Gets or sets the manner in which the enclosing annotation is deactivated.
        /// </summary>
        public Pdf3DDeactivationMode DeactivationMode
        {
            get
            {
                // A missing /D reads as PageInvisible; /XD or any unknown value reads as
                // ExplicitDeactivation.
                Pdf3DDeactivationMode result = Pdf3DDeactivationMode.ExplicitDeactivation;
                string iString = this.Root.GetKeyValueAsString("/D", "/PI");
                switch (iString)
                {
                    case "/PC":
                        result = Pdf3DDeactivationMode.PageClose;
                        break;
                    case "/PI":
                        result = Pdf3DDeactivationMode.PageInvisible;
                        break;
                }
                return result;
            }
            set
            {
                string iValue = "/XD";
                switch (value)
                {
                    case Pdf3DDeactivationMode.ExplicitDeactivation:
                        iValue = "/XD";
                        break;
                    case Pdf3DDeactivationMode.PageClose:
                        iValue = "/PC";
                        break;
                    case Pdf3DDeactivationMode.PageInvisible:
                        iValue = "/PI";
                        break;
                }
                this.Root[PdfNames.D] = PdfNames.GetMatchingName(iValue);
            }
        }

        /// <summary>
        /// Gets or sets the 3d artwork state i.e. whether the artwork is instantiated or not after the annotation has been deactivated.
        /// </summary>
        public Pdf3DDeactivationState DeactivationState
        {
            get
            {
                Pdf3DDeactivationState result = Pdf3DDeactivationState.Uninstantiated;
                // A missing or unknown /DIS reads as Uninstantiated.
                string iString = this.Root.GetKeyValueAsString("/DIS", "");
                switch (iString)
                {
                    case "/L":
                        result = Pdf3DDeactivationState.Live;
                        break;
                    case "/I":
                        result = Pdf3DDeactivationState.Instantiated;
                        break;
                }
                return result;
            }
            set
            {
                string iValue = "/U";
                switch (value)
                {
                    case Pdf3DDeactivationState.Uninstantiated:
                        iValue = "/U";
                        break;
                    case Pdf3DDeactivationState.Live:
                        iValue = "/L";
                        break;
                    case Pdf3DDeactivationState.Instantiated:
                        iValue = "/I";
                        break;
                }
                this.Root[PdfNames.DIS] = PdfNames.GetMatchingName(iValue);
            }
        }

        /// <summary>
        /// Gets or sets value indicating whether the 3D artwork should display a toolbar.
        /// </summary>
        public bool ShowToolbar
        {
            get
            {
                // /TB defaults to true when absent.
                bool result = this.Root.GetKeyValueAsBool("/TB", true);
                return result;
            }
            set
            {
                this.Root[PdfNames.TB] = new PdfCosBoolean(value);
            }
        }

        /// <summary>
        /// Gets or sets value indicating whether the 3D artwork should display its normal view user interface.
        /// </summary>
        public bool ShowUserInterface
        {
            get
            {
                // /NP defaults to false when absent.
                bool result = this.Root.GetKeyValueAsBool("/NP", false);
                return result;
            }
            set
            {
                this.Root[PdfNames.NP] = new PdfCosBoolean(value);
            }
        }
    }

    /// <summary>
    /// Represents the 3d animation style.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "PdfCos")]
    public class Pdf3DAnimation
    {
        private PdfCosDictionary _Root;

        /// <summary>
        /// Creates an instance of Pdf3DAnimation class.
        /// </summary>
        public Pdf3DAnimation()
        {
            // A new style starts with /Subtype /None and a time multiplier of 1.0.
            _Root = new PdfCosDictionaryContainer();
            _Root[PdfNames.Type] = PdfNames._3DAnimationStyle;
            _Root[PdfNames.Subtype] = PdfNames.None;
            _Root[PdfNames.TM] = new PdfCosNumber(1.0);
        }

        /// <summary>
        /// Creates an instance of Pdf3DAnimation class and assigns existing root.
        /// </summary>
        internal Pdf3DAnimation(PdfCosDictionary root)
        {
            _Root = root;
        }

        /// <summary>
        /// Gets Pdf structure root.
        /// </summary>
        internal PdfCosDictionary Root
        {
            get
            {
                return _Root;
            }
            set
            {
                _Root = value;
            }
        }

        /// <summary>
        /// Gets or sets the animation's style.
        /// </summary>
        public Pdf3DAnimationStyle Style
        {
            get
            {
                Pdf3DAnimationStyle result = Pdf3DAnimationStyle.None;
                // An unrecognised subtype reads as None.
                string iString = _Root.GetKeyValueAsString("/Subtype", "/None");
                if (iString == "/None")
                {
                    result = Pdf3DAnimationStyle.None;
                }
                else if (iString == "/Linear")
                {
                    result = Pdf3DAnimationStyle.Linear;
                }
                else if (iString == "/Oscillating")
                {
                    result = Pdf3DAnimationStyle.Oscillating;
                }
                return result;
            }
            set
            {
                // The name comes from the enum member, for example Linear gives /Linear, which
                // matches the strings the getter tests.
                _Root[PdfNames.Subtype] = new PdfCosName("/" + value.ToString());
            }
        }

        /// <summary>
        /// Gets or sets the playcount.
        /// </summary>
        public int PlayCount
        {
            get
            {
                // A missing /PC reads as 0.
                return _Root.GetKeyValueAsInteger("/PC", 0);
            }
            set
            {
                _Root[PdfNames.PC] = new PdfCosNumber(value);
            }
        }

        /// <summary>
        /// Gets or sets the multiplier that is applied to the current time to control the speed of the animation.
        /// </summary>
        public double TimeMultiplier
        {
            get
            {
                return _Root.GetKeyValueAsNumber("/TM", 1.0);
            }
            set
            {
                // Zero or negative multipliers are stored as 1.0, so -2 is saved as 1.
                if (value <= 0)
                {
                    value = 1.0;
                }
                _Root[PdfNames.TM] = new PdfCosNumber(value);
            }
        }
    }


}
