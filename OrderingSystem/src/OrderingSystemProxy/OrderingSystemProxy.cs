namespace OrderingSystemProxy
{
    using System.Diagnostics;
    using System.Runtime.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="VerifyTCSOrderInServerDatabase", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class VerifyTCSOrderInServerDatabaseRequest
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public System.Guid orderId;
        
        public VerifyTCSOrderInServerDatabaseRequest()
        {
        }
        
        public VerifyTCSOrderInServerDatabaseRequest(System.Guid orderId)
        {
            this.orderId = orderId;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="VerifyTCSOrderInServerDatabaseResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class VerifyTCSOrderInServerDatabaseResponse
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public bool VerifyTCSOrderInServerDatabaseResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string strMsg;
        
        public VerifyTCSOrderInServerDatabaseResponse()
        {
        }
        
        public VerifyTCSOrderInServerDatabaseResponse(bool VerifyTCSOrderInServerDatabaseResult, string strMsg)
        {
            this.VerifyTCSOrderInServerDatabaseResult = VerifyTCSOrderInServerDatabaseResult;
            this.strMsg = strMsg;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="FlatbedInfo", Namespace="http://schemas.datacontract.org/2004/07/ElveVan")]
    public partial class FlatbedInfo : object, System.Runtime.Serialization.IExtensibleDataObject
    {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private System.Nullable<System.DateTime> CreatedDateField;
        
        private System.Nullable<short> DeletionCodeField;
        
        private string DetectedAusSizeField;
        
        private string DetectedEuroSizeField;
        
        private string DetectedFootWidthTypeField;
        
        private string DetectedUKSizeField;
        
        private string DetectedUSSizeField;
        
        private System.Nullable<System.Guid> DoctorIdField;
        
        private System.Nullable<System.DateTime> LastLandMarksModifiedDateField;
        
        private string LeftCallusField;
        
        private System.Nullable<System.Guid> LeftImageIdField;
        
        private string LeftLandMarksField;
        
        private string LeftModifiedLandMarksField;
        
        private string LeftPainField;
        
        private System.Nullable<System.Guid> PatientIdField;
        
        private string RightCallusField;
        
        private System.Nullable<System.Guid> RightImageIdField;
        
        private string RightLandMarksField;
        
        private string RightModifiedLandMarksField;
        
        private string RightPainField;
        
        private System.Guid ScanIdField;
        
        private System.Nullable<System.DateTime> TDateField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData
        {
            get
            {
                return this.extensionDataField;
            }
            set
            {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> CreatedDate
        {
            get
            {
                return this.CreatedDateField;
            }
            set
            {
                this.CreatedDateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<short> DeletionCode
        {
            get
            {
                return this.DeletionCodeField;
            }
            set
            {
                this.DeletionCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DetectedAusSize
        {
            get
            {
                return this.DetectedAusSizeField;
            }
            set
            {
                this.DetectedAusSizeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DetectedEuroSize
        {
            get
            {
                return this.DetectedEuroSizeField;
            }
            set
            {
                this.DetectedEuroSizeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DetectedFootWidthType
        {
            get
            {
                return this.DetectedFootWidthTypeField;
            }
            set
            {
                this.DetectedFootWidthTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DetectedUKSize
        {
            get
            {
                return this.DetectedUKSizeField;
            }
            set
            {
                this.DetectedUKSizeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DetectedUSSize
        {
            get
            {
                return this.DetectedUSSizeField;
            }
            set
            {
                this.DetectedUSSizeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.Guid> DoctorId
        {
            get
            {
                return this.DoctorIdField;
            }
            set
            {
                this.DoctorIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> LastLandMarksModifiedDate
        {
            get
            {
                return this.LastLandMarksModifiedDateField;
            }
            set
            {
                this.LastLandMarksModifiedDateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LeftCallus
        {
            get
            {
                return this.LeftCallusField;
            }
            set
            {
                this.LeftCallusField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.Guid> LeftImageId
        {
            get
            {
                return this.LeftImageIdField;
            }
            set
            {
                this.LeftImageIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LeftLandMarks
        {
            get
            {
                return this.LeftLandMarksField;
            }
            set
            {
                this.LeftLandMarksField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LeftModifiedLandMarks
        {
            get
            {
                return this.LeftModifiedLandMarksField;
            }
            set
            {
                this.LeftModifiedLandMarksField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LeftPain
        {
            get
            {
                return this.LeftPainField;
            }
            set
            {
                this.LeftPainField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.Guid> PatientId
        {
            get
            {
                return this.PatientIdField;
            }
            set
            {
                this.PatientIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RightCallus
        {
            get
            {
                return this.RightCallusField;
            }
            set
            {
                this.RightCallusField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.Guid> RightImageId
        {
            get
            {
                return this.RightImageIdField;
            }
            set
            {
                this.RightImageIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RightLandMarks
        {
            get
            {
                return this.RightLandMarksField;
            }
            set
            {
                this.RightLandMarksField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RightModifiedLandMarks
        {
            get
            {
                return this.RightModifiedLandMarksField;
            }
            set
            {
                this.RightModifiedLandMarksField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RightPain
        {
            get
            {
                return this.RightPainField;
            }
            set
            {
                this.RightPainField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid ScanId
        {
            get
            {
                return this.ScanIdField;
            }
            set
            {
                this.ScanIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> TDate
        {
            get
            {
                return this.TDateField;
            }
            set
            {
                this.TDateField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="FlatbedImageInfo", Namespace="http://schemas.datacontract.org/2004/07/ElveVan")]
    public partial class FlatbedImageInfo : object, System.Runtime.Serialization.IExtensibleDataObject
    {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private System.Nullable<System.DateTime> CreatedDateField;
        
        private string DirectionField;
        
        private System.Guid IdField;
        
        private byte[] ImageField;
        
        private System.Nullable<System.DateTime> TDateField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData
        {
            get
            {
                return this.extensionDataField;
            }
            set
            {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> CreatedDate
        {
            get
            {
                return this.CreatedDateField;
            }
            set
            {
                this.CreatedDateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Direction
        {
            get
            {
                return this.DirectionField;
            }
            set
            {
                this.DirectionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Id
        {
            get
            {
                return this.IdField;
            }
            set
            {
                this.IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] Image
        {
            get
            {
                return this.ImageField;
            }
            set
            {
                this.ImageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> TDate
        {
            get
            {
                return this.TDateField;
            }
            set
            {
                this.TDateField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ScanInfo", Namespace="http://schemas.datacontract.org/2004/07/ElveVan")]
    public partial class ScanInfo : object, System.Runtime.Serialization.IExtensibleDataObject
    {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private System.Nullable<System.DateTime> CreatedDateField;
        
        private System.Nullable<short> DeletionCodeField;
        
        private System.Nullable<System.Guid> DoctorIdField;
        
        private System.Guid IdField;
        
        private System.Nullable<System.Guid> PatientIdField;
        
        private System.Nullable<System.DateTime> ReviewDateField;
        
        private System.Guid ScanIdField;
        
        private System.Nullable<short> ScanTypeIdField;
        
        private System.Nullable<System.DateTime> TDateField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData
        {
            get
            {
                return this.extensionDataField;
            }
            set
            {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> CreatedDate
        {
            get
            {
                return this.CreatedDateField;
            }
            set
            {
                this.CreatedDateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<short> DeletionCode
        {
            get
            {
                return this.DeletionCodeField;
            }
            set
            {
                this.DeletionCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.Guid> DoctorId
        {
            get
            {
                return this.DoctorIdField;
            }
            set
            {
                this.DoctorIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Id
        {
            get
            {
                return this.IdField;
            }
            set
            {
                this.IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.Guid> PatientId
        {
            get
            {
                return this.PatientIdField;
            }
            set
            {
                this.PatientIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> ReviewDate
        {
            get
            {
                return this.ReviewDateField;
            }
            set
            {
                this.ReviewDateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid ScanId
        {
            get
            {
                return this.ScanIdField;
            }
            set
            {
                this.ScanIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<short> ScanTypeId
        {
            get
            {
                return this.ScanTypeIdField;
            }
            set
            {
                this.ScanTypeIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> TDate
        {
            get
            {
                return this.TDateField;
            }
            set
            {
                this.TDateField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ScanReviewCommentInfo", Namespace="http://schemas.datacontract.org/2004/07/ElveVan")]
    public partial class ScanReviewCommentInfo : object, System.Runtime.Serialization.IExtensibleDataObject
    {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string AccontNumberField;
        
        private System.Guid CommentIdField;
        
        private string CommentsField;
        
        private System.Nullable<int> FlagField;
        
        private string PartyField;
        
        private System.Nullable<int> PartyIdField;
        
        private System.Guid ScanIdField;
        
        private System.Nullable<System.DateTime> TDateField;
        
        private System.Nullable<System.DateTime> UpdatedOnField;
        
        private System.Nullable<System.Guid> UserIdField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData
        {
            get
            {
                return this.extensionDataField;
            }
            set
            {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AccontNumber
        {
            get
            {
                return this.AccontNumberField;
            }
            set
            {
                this.AccontNumberField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid CommentId
        {
            get
            {
                return this.CommentIdField;
            }
            set
            {
                this.CommentIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Comments
        {
            get
            {
                return this.CommentsField;
            }
            set
            {
                this.CommentsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> Flag
        {
            get
            {
                return this.FlagField;
            }
            set
            {
                this.FlagField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Party
        {
            get
            {
                return this.PartyField;
            }
            set
            {
                this.PartyField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> PartyId
        {
            get
            {
                return this.PartyIdField;
            }
            set
            {
                this.PartyIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid ScanId
        {
            get
            {
                return this.ScanIdField;
            }
            set
            {
                this.ScanIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> TDate
        {
            get
            {
                return this.TDateField;
            }
            set
            {
                this.TDateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> UpdatedOn
        {
            get
            {
                return this.UpdatedOnField;
            }
            set
            {
                this.UpdatedOnField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.Guid> UserId
        {
            get
            {
                return this.UserIdField;
            }
            set
            {
                this.UserIdField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ScanImageInfo", Namespace="http://schemas.datacontract.org/2004/07/ElveVan")]
    public partial class ScanImageInfo : object, System.Runtime.Serialization.IExtensibleDataObject
    {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private byte[] LeftActualImageField;

        private byte[] LeftActualImageWPCField;

        private byte[] LeftChartImageField;
        
        private byte[] LeftImageField;
        
        private byte[] LeftImageWGLField;

        private byte[] LeftImageWPCField;

        private byte[] LeftZoneImageField;
        
        private byte[] RightActualImageField;

        private byte[] RightActualImageWPCField;

        private byte[] RightChartImageField;
        
        private byte[] RightImageField;
        
        private byte[] RightImageWGLField;

        private byte[] RightImageWPCField;

        private byte[] RightZoneImageField;
        
        private System.Guid ScanIdField;
        
        private System.Nullable<System.DateTime> TDateField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData
        {
            get
            {
                return this.extensionDataField;
            }
            set
            {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] LeftActualImage
        {
            get
            {
                return this.LeftActualImageField;
            }
            set
            {
                this.LeftActualImageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] LeftActualImageWPC
        {
            get
            {
                return this.LeftActualImageWPCField;
            }
            set
            {
                this.LeftActualImageWPCField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] LeftChartImage
        {
            get
            {
                return this.LeftChartImageField;
            }
            set
            {
                this.LeftChartImageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] LeftImage
        {
            get
            {
                return this.LeftImageField;
            }
            set
            {
                this.LeftImageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] LeftImageWGL
        {
            get
            {
                return this.LeftImageWGLField;
            }
            set
            {
                this.LeftImageWGLField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] LeftImageWPC
        {
            get
            {
                return this.LeftImageWPCField;
            }
            set
            {
                this.LeftImageWPCField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] LeftZoneImage
        {
            get
            {
                return this.LeftZoneImageField;
            }
            set
            {
                this.LeftZoneImageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] RightActualImage
        {
            get
            {
                return this.RightActualImageField;
            }
            set
            {
                this.RightActualImageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] RightActualImageWPC
        {
            get
            {
                return this.RightActualImageWPCField;
            }
            set
            {
                this.RightActualImageWPCField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] RightChartImage
        {
            get
            {
                return this.RightChartImageField;
            }
            set
            {
                this.RightChartImageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] RightImage
        {
            get
            {
                return this.RightImageField;
            }
            set
            {
                this.RightImageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] RightImageWGL
        {
            get
            {
                return this.RightImageWGLField;
            }
            set
            {
                this.RightImageWGLField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] RightImageWPC
        {
            get
            {
                return this.RightImageWPCField;
            }
            set
            {
                this.RightImageWPCField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] RightZoneImage
        {
            get
            {
                return this.RightZoneImageField;
            }
            set
            {
                this.RightZoneImageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid ScanId
        {
            get
            {
                return this.ScanIdField;
            }
            set
            {
                this.ScanIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> TDate
        {
            get
            {
                return this.TDateField;
            }
            set
            {
                this.TDateField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="GaitScanInfo", Namespace="http://schemas.datacontract.org/2004/07/ElveVan")]
    public partial class GaitScanInfo : object, System.Runtime.Serialization.IExtensibleDataObject
    {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private System.Nullable<System.DateTime> CreatedDateField;
        
        private System.Nullable<short> DeletionCodeField;
        
        private System.Nullable<System.Guid> DoctorIdField;
        
        private System.Nullable<System.Guid> LeftField;
        
        private string LeftCallusField;
        
        private string LeftPainField;
        
        private System.Nullable<System.Guid> PatientIdField;
        
        private System.Nullable<System.Guid> RightField;
        
        private string RightCallusField;
        
        private string RightPainField;
        
        private System.Guid ScanIdField;
        
        private System.Nullable<System.Guid> StaticField;

        private System.Nullable<System.Guid> PosturalField;

        private System.Nullable<System.DateTime> TDateField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData
        {
            get
            {
                return this.extensionDataField;
            }
            set
            {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> CreatedDate
        {
            get
            {
                return this.CreatedDateField;
            }
            set
            {
                this.CreatedDateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<short> DeletionCode
        {
            get
            {
                return this.DeletionCodeField;
            }
            set
            {
                this.DeletionCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.Guid> DoctorId
        {
            get
            {
                return this.DoctorIdField;
            }
            set
            {
                this.DoctorIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.Guid> Left
        {
            get
            {
                return this.LeftField;
            }
            set
            {
                this.LeftField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LeftCallus
        {
            get
            {
                return this.LeftCallusField;
            }
            set
            {
                this.LeftCallusField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LeftPain
        {
            get
            {
                return this.LeftPainField;
            }
            set
            {
                this.LeftPainField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.Guid> PatientId
        {
            get
            {
                return this.PatientIdField;
            }
            set
            {
                this.PatientIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.Guid> Right
        {
            get
            {
                return this.RightField;
            }
            set
            {
                this.RightField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RightCallus
        {
            get
            {
                return this.RightCallusField;
            }
            set
            {
                this.RightCallusField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RightPain
        {
            get
            {
                return this.RightPainField;
            }
            set
            {
                this.RightPainField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid ScanId
        {
            get
            {
                return this.ScanIdField;
            }
            set
            {
                this.ScanIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.Guid> Static
        {
            get
            {
                return this.StaticField;
            }
            set
            {
                this.StaticField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public System.Nullable<System.Guid> Postural
        {
            get
            {
                return this.PosturalField;
            }
            set
            {
                this.PosturalField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> TDate
        {
            get
            {
                return this.TDateField;
            }
            set
            {
                this.TDateField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="GaitScanDetailInfo", Namespace="http://schemas.datacontract.org/2004/07/ElveVan")]
    public partial class GaitScanDetailInfo : object, System.Runtime.Serialization.IExtensibleDataObject
    {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private System.Nullable<System.DateTime> CreatedDateField;
        
        private string DirectionField;
        
        private System.Guid IdField;
        
        private System.Nullable<short> ProtocolIdField;
        
        private string ScannedDataField;
        
        private System.Nullable<System.DateTime> TDateField;

        private string PosturalCOPsField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData
        {
            get
            {
                return this.extensionDataField;
            }
            set
            {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> CreatedDate
        {
            get
            {
                return this.CreatedDateField;
            }
            set
            {
                this.CreatedDateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Direction
        {
            get
            {
                return this.DirectionField;
            }
            set
            {
                this.DirectionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Id
        {
            get
            {
                return this.IdField;
            }
            set
            {
                this.IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<short> ProtocolId
        {
            get
            {
                return this.ProtocolIdField;
            }
            set
            {
                this.ProtocolIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ScannedData
        {
            get
            {
                return this.ScannedDataField;
            }
            set
            {
                this.ScannedDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> TDate
        {
            get
            {
                return this.TDateField;
            }
            set
            {
                this.TDateField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=false)]
        public string PosturalCOPs
        {
            get
            {
                return this.PosturalCOPsField;
            }
            set
            {
                this.PosturalCOPsField = value;
            }
        }
    }
}
