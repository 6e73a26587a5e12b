/*
 * Holds one order record. It carries order, doctor and patient ids, patient name and gender, shoe
 * size, product name and id, and notes. It also carries a long set of option values, many kept as
 * separate left and right entries. Options are a mix of strings and ints, and each property only
 * stores and returns its private field. As a result, the class enforces no link between similarly
 * named members, such as a left and right pair or a name and its id. The copy constructor calls
 * Clone, which copies every public property by reflection, and the type is serializable so its
 * fields can move as one snapshot.
 */
using System;
using System.Reflection;

namespace Model
{
    /// <summary>
    /// Serialization goes by private field names, so renaming any of these fields changes the
    /// stored shape even if its public property keeps its name.
    /// </summary>
    [Serializable]
    public class OrderLegacyInfo
    {
        /// <summary>
        /// String fields start null, so an unset option reads as null rather than empty.
        /// </summary>
        private string _OrderId = null;
        private string _DoctorId = null;
        private string _PatientId = null;
        private string _FullName = null;
        private string _Doctor = null;
        private string _Gender = null;
        private string _ShoeSize = null;
        private string _Product = null;
        private string _Notes = null;
        private string _MetPadLeft = null;
        private string _ExtraTopcoverFoamPad = null;
        private string _MetPadRight = null;
        private string _NeuromaPadsLeft = null;
        private string _NeuromaPadsRight = null;
        private string _FFExtrinsicPostLeft = null;
        private string _FFExtrinsicPostRight = null;
        private string _MedialSkiveLeft = null;
        private string _MedialSkiveRight = null;
        private string _LateralSkiveLeft = null;
        private string _LateralSkiveRight = null;
        private string _ExtrinsicPostRight = null;
        private string _ExtrinsicPostLeft = null;
        private string _NumberOfOrdersForSameNeutralCast = null;

        /// <summary>
        /// Every int field starts at 0, so an option never set and one explicitly set to 0 look the
        /// same.
        /// </summary>
        private int _DeletionCode = 0;
        private int _ProductId = 0;
        private int _ThickId = 0;
        private int _Priority = 0;
        private int _IsOrderSent = 0;
        private int _IsOrderProcessed = 0;
        private int _HeelsPurBiLat = 0;
        private int _VinylSandwich = 0;
        private int _Counter = 0;
        private int _ReverseMortonsExtensionRight = 0;
        private int _ReverseMortonsExtensionLeft = 0;
        private int _MortonsExtensionRight = 0;
        private int _MortonsExtensionLeft = 0;
        private int _HoleInHeelRight = 0;
        private int _HoleInHeelLeft = 0;
        private int _MultipleOrdersForSameNeutralCast = 0;
        private int _ShoeWithoutOrthoticFootBed = 0;
        private int _SandalWithoutOrthoticFootBed = 0;
        private int _AdditionalToPcov = 0;
        private int _GenuineLeather = 0;
        private int _FoamToFollow = 0;
        private int _FullHeelCushionBiLat = 0;
        private int _NonPatientOrder = 0;
        private int _HeelLiftRight = 0;
        private int _HeelLiftLeft = 0;
        private int _VectorCutRight = 0;
        private int _VectorCutLeft = 0;
        private int _ArchFillBiLat = 0;
        private int _MetPadBiLat = 0;
        private int _ThreeDimImageFilesAttached = 0;
        private int _MetPadLowProfile = 0;
        private int _MetPadDistalPlacement = 0;
        private int _ForefootPadtoSulcusLeft = 0;
        private int _ForefootPadtoSulcusRight = 0;
        private int _HardMedFlangeLeft = 0;
        private int _HardMedFlangeRight = 0;
        private int _HardLateralFlangeLeft = 0;
        private int _HardLateralFlangeRight = 0;
        private int _HoleInHeelFoamDiskLeft = 0;
        private int _HoleInHeelFoamDiskRight = 0;
        private int _DeepHeelCup = 0;
        private int _FFExtrinsicPost34Length = 0;
        private int _FFExtrinsicPostSulcusLength = 0;
        /// <summary>
        /// Holds DateTime.MinValue until assigned.
        /// </summary>
        private DateTime _CreatedDate;
        #region constructors
        public OrderLegacyInfo()
        {

        }
        /// <summary>
        /// Copy constructor; info must be non-null because Clone reads every property from it.
        /// </summary>
        public OrderLegacyInfo(OrderLegacyInfo info)
        {
            Clone(info);
        }

        /// <summary>
        /// Walks the public properties of this.GetType() and copies each value from info through
        /// the setter, so every option below is carried over without being listed by hand. Any new
        /// public property is copied automatically, provided it has a setter. info must be this
        /// runtime type or derived from it. The values are strings, ints and a DateTime, so the
        /// copy shares nothing mutable with info.
        /// </summary>
        public void Clone(OrderLegacyInfo info)
        {
            PropertyInfo[] fields = this.GetType().GetProperties();
            foreach (PropertyInfo field in fields)
            {
                // The null index argument suits plain properties only; an indexer on this class
                // would make the call throw.
                field.SetValue(this, field.GetValue(info, null), null);
            }
        }

        #endregion

        #region fields initializer
        /// <summary>
        /// OrderId is stored as a string, so comparing or sorting by it is textual, not numeric.
        /// </summary>
        public string OrderId
        {
            get { return _OrderId; }
            set { _OrderId = value; }
        }
        /// <summary>
        /// MetPadLeft and MetPadRight are strings, while MetPadBiLat, MetPadLowProfile and
        /// MetPadDistalPlacement are ints; all sit in separate fields and none is derived from
        /// another.
        /// </summary>
        public string MetPadLeft
        {
            get
            {
                return _MetPadLeft;
            }

            set
            {
                _MetPadLeft = value;
            }
        }
        /// <summary>
        /// ExtraTopcoverFoamPad is a single string with no left or right form.
        /// </summary>
        public string ExtraTopcoverFoamPad
        {
            get
            {
                return _ExtraTopcoverFoamPad;
            }

            set
            {
                _ExtraTopcoverFoamPad = value;
            }
        }
        public string MetPadRight
        {
            get
            {
                return _MetPadRight;
            }

            set
            {
                _MetPadRight = value;
            }
        }
        /// <summary>
        /// NeuromaPadsLeft and NeuromaPadsRight are independent strings; setting one leaves the
        /// other null.
        /// </summary>
        public string NeuromaPadsLeft
        {
            get
            {
                return _NeuromaPadsLeft;
            }

            set
            {
                _NeuromaPadsLeft = value;
            }
        }
        /// <summary>
        /// HeelsPurBiLat is one int with no separate left or right member.
        /// </summary>
        public int HeelsPurBiLat
        {
            get
            {
                return _HeelsPurBiLat;
            }

            set
            {
                _HeelsPurBiLat = value;
            }
        }
        /// <summary>
        /// DoctorId and PatientId are strings kept beside the Doctor and FullName text further
        /// down; nothing keeps an id and its name in step.
        /// </summary>
        public string DoctorId
        {
            get
            {
                return _DoctorId;
            }

            set
            {
                _DoctorId = value;
            }
        }
        public string PatientId
        {
            get
            {
                return _PatientId;
            }

            set
            {
                _PatientId = value;
            }
        }
        /// <summary>
        /// Notes is free text stored as given, null included.
        /// </summary>
        public string Notes
        {
            get
            {
                return _Notes;
            }

            set
            {
                _Notes = value;
            }
        }
        public DateTime CreatedDate
        {
            get
            {
                return _CreatedDate;
            }

            set
            {
                _CreatedDate = value;
            }
        }
        /// <summary>
        /// ProductId is an int kept beside the Product string; changing one does not update the
        /// other.
        /// </summary>
        public int ProductId
        {
            get
            {
                return _ProductId;
            }

            set
            {
                _ProductId = value;
            }
        }
        /// <summary>
        /// DeletionCode is a plain int starting at 0, and the class attaches no meaning to any
        /// value.
        /// </summary>
        public int DeletionCode
        {
            get
            {
                return _DeletionCode;
            }

            set
            {
                _DeletionCode = value;
            }
        }
        public string NeuromaPadsRight
        {
            get
            {
                return _NeuromaPadsRight;
            }

            set
            {
                _NeuromaPadsRight = value;
            }
        }
        /// <summary>
        /// The per-side FFExtrinsicPost values are strings, while FFExtrinsicPost34Length and
        /// FFExtrinsicPostSulcusLength are ints; no property reads another.
        /// </summary>
        public string FFExtrinsicPostLeft
        {
            get
            {
                return _FFExtrinsicPostLeft;
            }

            set
            {
                _FFExtrinsicPostLeft = value;
            }
        }
        public string FFExtrinsicPostRight
        {
            get
            {
                return _FFExtrinsicPostRight;
            }

            set
            {
                _FFExtrinsicPostRight = value;
            }
        }
        /// <summary>
        /// MedialSkive and LateralSkive for each side are four separate strings.
        /// </summary>
        public string MedialSkiveRight
        {
            get
            {
                return _MedialSkiveRight;
            }

            set
            {
                _MedialSkiveRight = value;
            }
        }
        public string LateralSkiveLeft
        {
            get
            {
                return _LateralSkiveLeft;
            }

            set
            {
                _LateralSkiveLeft = value;
            }
        }
        public string LateralSkiveRight
        {
            get
            {
                return _LateralSkiveRight;
            }

            set
            {
                _LateralSkiveRight = value;
            }
        }
        public string MedialSkiveLeft
        {
            get
            {
                return _MedialSkiveLeft;
            }

            set
            {
                _MedialSkiveLeft = value;
            }
        }
        /// <summary>
        /// ThickId and Priority are ints starting at 0 with no range check.
        /// </summary>
        public int ThickId
        {
            get
            {
                return _ThickId;
            }

            set
            {
                _ThickId = value;
            }
        }
        public int Priority
        {
            get
            {
                return _Priority;
            }

            set
            {
                _Priority = value;
            }
        }
        /// <summary>
        /// IsOrderSent and IsOrderProcessed are ints, not bools, so any integer can be stored;
        /// neither setter reads or changes the other.
        /// </summary>
        public int IsOrderSent
        {
            get
            {
                return _IsOrderSent;
            }

            set
            {
                _IsOrderSent = value;
            }
        }
        public int IsOrderProcessed
        {
            get
            {
                return _IsOrderProcessed;
            }

            set
            {
                _IsOrderProcessed = value;
            }
        }
        public int VinylSandwich
        {
            get
            {
                return _VinylSandwich;
            }

            set
            {
                _VinylSandwich = value;
            }
        }
        /// <summary>
        /// Counter is only assigned here; no member of this class increments it.
        /// </summary>
        public int Counter
        {
            get
            {
                return _Counter;
            }

            set
            {
                _Counter = value;
            }
        }
        /// <summary>
        /// The four MortonsExtension ints, reverse and plain for each side, are all independent.
        /// </summary>
        public int ReverseMortonsExtensionRight
        {
            get
            {
                return _ReverseMortonsExtensionRight;
            }

            set
            {
                _ReverseMortonsExtensionRight = value;
            }
        }
        public int ReverseMortonsExtensionLeft
        {
            get
            {
                return _ReverseMortonsExtensionLeft;
            }

            set
            {
                _ReverseMortonsExtensionLeft = value;
            }
        }
        public int MortonsExtensionRight
        {
            get
            {
                return _MortonsExtensionRight;
            }

            set
            {
                _MortonsExtensionRight = value;
            }
        }
        public int MortonsExtensionLeft
        {
            get
            {
                return _MortonsExtensionLeft;
            }

            set
            {
                _MortonsExtensionLeft = value;
            }
        }
        /// <summary>
        /// HoleInHeelRight and HoleInHeelLeft are ints separate from the HoleInHeelFoamDisk pair
        /// further down.
        /// </summary>
        public int HoleInHeelRight
        {
            get
            {
                return _HoleInHeelRight;
            }

            set
            {
                _HoleInHeelRight = value;
            }
        }
        public int HoleInHeelLeft
        {
            get
            {
                return _HoleInHeelLeft;
            }

            set
            {
                _HoleInHeelLeft = value;
            }
        }
        /// <summary>
        /// NumberOfOrdersForSameNeutralCast is a string, while MultipleOrdersForSameNeutralCast is
        /// an int; the class neither converts between them nor checks that they agree.
        /// </summary>
        public string NumberOfOrdersForSameNeutralCast
        {
            get
            {
                return _NumberOfOrdersForSameNeutralCast;
            }

            set
            {
                _NumberOfOrdersForSameNeutralCast = value;
            }
        }
        public int MultipleOrdersForSameNeutralCast
        {
            get
            {
                return _MultipleOrdersForSameNeutralCast;
            }

            set
            {
                _MultipleOrdersForSameNeutralCast = value;
            }
        }
        /// <summary>
        /// The shoe and sandal options are independent ints starting at 0.
        /// </summary>
        public int ShoeWithoutOrthoticFootBed
        {
            get
            {
                return _ShoeWithoutOrthoticFootBed;
            }

            set
            {
                _ShoeWithoutOrthoticFootBed = value;
            }
        }
        public int SandalWithoutOrthoticFootBed
        {
            get
            {
                return _SandalWithoutOrthoticFootBed;
            }

            set
            {
                _SandalWithoutOrthoticFootBed = value;
            }
        }
        /// <summary>
        /// AdditionalToPcov, GenuineLeather, FoamToFollow and FullHeelCushionBiLat are plain ints
        /// with no range check.
        /// </summary>
        public int AdditionalToPcov
        {
            get
            {
                return _AdditionalToPcov;
            }

            set
            {
                _AdditionalToPcov = value;
            }
        }
        public int GenuineLeather
        {
            get
            {
                return _GenuineLeather;
            }

            set
            {
                _GenuineLeather = value;
            }
        }
        public int FoamToFollow
        {
            get
            {
                return _FoamToFollow;
            }

            set
            {
                _FoamToFollow = value;
            }
        }
        public int FullHeelCushionBiLat
        {
            get
            {
                return _FullHeelCushionBiLat;
            }

            set
            {
                _FullHeelCushionBiLat = value;
            }
        }
        /// <summary>
        /// NonPatientOrder is an int beside PatientId; setting it neither clears nor checks
        /// PatientId.
        /// </summary>
        public int NonPatientOrder
        {
            get
            {
                return _NonPatientOrder;
            }

            set
            {
                _NonPatientOrder = value;
            }
        }
        /// <summary>
        /// HeelLift values per side are ints, set independently.
        /// </summary>
        public int HeelLiftRight
        {
            get
            {
                return _HeelLiftRight;
            }

            set
            {
                _HeelLiftRight = value;
            }
        }
        public int HeelLiftLeft
        {
            get
            {
                return _HeelLiftLeft;
            }

            set
            {
                _HeelLiftLeft = value;
            }
        }
        /// <summary>
        /// ExtrinsicPostRight and ExtrinsicPostLeft are strings stored apart from the
        /// FFExtrinsicPost strings above.
        /// </summary>
        public string ExtrinsicPostRight
        {
            get
            {
                return _ExtrinsicPostRight;
            }

            set
            {
                _ExtrinsicPostRight = value;
            }
        }
        public string ExtrinsicPostLeft
        {
            get
            {
                return _ExtrinsicPostLeft;
            }

            set
            {
                _ExtrinsicPostLeft = value;
            }
        }
        /// <summary>
        /// VectorCut values per side are ints, set independently.
        /// </summary>
        public int VectorCutRight
        {
            get
            {
                return _VectorCutRight;
            }

            set
            {
                _VectorCutRight = value;
            }
        }
        public int VectorCutLeft
        {
            get
            {
                return _VectorCutLeft;
            }

            set
            {
                _VectorCutLeft = value;
            }
        }
        /// <summary>
        /// ArchFillBiLat is a single int covering no specific side.
        /// </summary>
        public int ArchFillBiLat
        {
            get
            {
                return _ArchFillBiLat;
            }

            set
            {
                _ArchFillBiLat = value;
            }
        }
        public int MetPadBiLat
        {
            get
            {
                return _MetPadBiLat;
            }

            set
            {
                _MetPadBiLat = value;
            }
        }
        /// <summary>
        /// ThreeDimImageFilesAttached is an int, not a bool, and this class holds no attachment
        /// data to tie it to.
        /// </summary>
        public int ThreeDimImageFilesAttached
        {
            get
            {
                return _ThreeDimImageFilesAttached;
            }

            set
            {
                _ThreeDimImageFilesAttached = value;
            }
        }
        public int MetPadLowProfile
        {
            get
            {
                return _MetPadLowProfile;
            }

            set
            {
                _MetPadLowProfile = value;
            }
        }
        public int MetPadDistalPlacement
        {
            get
            {
                return _MetPadDistalPlacement;
            }

            set
            {
                _MetPadDistalPlacement = value;
            }
        }
        /// <summary>
        /// The sulcus pad and the medial and lateral flange options are kept as separate left and
        /// right ints.
        /// </summary>
        public int ForefootPadtoSulcusLeft
        {
            get
            {
                return _ForefootPadtoSulcusLeft;
            }

            set
            {
                _ForefootPadtoSulcusLeft = value;
            }
        }
        public int ForefootPadtoSulcusRight
        {
            get
            {
                return _ForefootPadtoSulcusRight;
            }

            set
            {
                _ForefootPadtoSulcusRight = value;
            }
        }
        public int HardMedFlangeLeft
        {
            get
            {
                return _HardMedFlangeLeft;
            }

            set
            {
                _HardMedFlangeLeft = value;
            }
        }
        public int HardMedFlangeRight
        {
            get
            {
                return _HardMedFlangeRight;
            }

            set
            {
                _HardMedFlangeRight = value;
            }
        }
        public int HardLateralFlangeLeft
        {
            get
            {
                return _HardLateralFlangeLeft;
            }

            set
            {
                _HardLateralFlangeLeft = value;
            }
        }
        public int HardLateralFlangeRight
        {
            get
            {
                return _HardLateralFlangeRight;
            }

            set
            {
                _HardLateralFlangeRight = value;
            }
        }
        /// <summary>
        /// HoleInHeelFoamDisk values per side are ints independent of the HoleInHeel pair.
        /// </summary>
        public int HoleInHeelFoamDiskLeft
        {
            get
            {
                return _HoleInHeelFoamDiskLeft;
            }

            set
            {
                _HoleInHeelFoamDiskLeft = value;
            }
        }
        public int HoleInHeelFoamDiskRight
        {
            get
            {
                return _HoleInHeelFoamDiskRight;
            }

            set
            {
                _HoleInHeelFoamDiskRight = value;
            }
        }
        /// <summary>
        /// DeepHeelCup is a single int with no side.
        /// </summary>
        public int DeepHeelCup
        {
            get
            {
                return _DeepHeelCup;
            }

            set
            {
                _DeepHeelCup = value;
            }
        }
        public int FFExtrinsicPost34Length
        {
            get
            {
                return _FFExtrinsicPost34Length;
            }

            set
            {
                _FFExtrinsicPost34Length = value;
            }
        }
        public int FFExtrinsicPostSulcusLength
        {
            get
            {
                return _FFExtrinsicPostSulcusLength;
            }

            set
            {
                _FFExtrinsicPostSulcusLength = value;
            }
        }
        /// <summary>
        /// FullName, Doctor, Gender, ShoeSize and Product start null and are never filled from the
        /// id fields.
        /// </summary>
        public string FullName
        {
            get
            {
                return _FullName;
            }

            set
            {
                _FullName = value;
            }
        }
        public string Doctor
        {
            get
            {
                return _Doctor;
            }

            set
            {
                _Doctor = value;
            }
        }
        public string Gender
        {
            get
            {
                return _Gender;
            }

            set
            {
                _Gender = value;
            }
        }
        public string ShoeSize
        {
            get
            {
                return _ShoeSize;
            }

            set
            {
                _ShoeSize = value;
            }
        }
        /// <summary>
        /// Like the rest, it stores whatever string it is given, null included.
        /// </summary>
        public string Product
        {
            get
            {
                return _Product;
            }

            set
            {
                _Product = value;
            }
        }
        #endregion


    }
}
