namespace Mivoza.Pdf.Standards {
	/// <summary>
	/// Specifies PDF/A error.
	/// </summary>
	public enum PdfAError : int {

		/// <summary>
		/// Invalid PDF/A document.
		/// </summary>
		InvalidPdfADocument = 0,

		/// <summary>
		/// PDF/A-1 doesn't allow document attachments.
		/// </summary>
		DocumentAttachmentsAreNotAllowed = InvalidPdfADocument + 1,

		/// <summary>
		/// PDF/A-1 doesn't allow optional content.
		/// </summary>
		OptionalContentIsNotAllowed = DocumentAttachmentsAreNotAllowed + 1,

		/// <summary>
		/// PDF/A-1 doesn't allow document additional actions.
		/// </summary>
		DocumentAdditionalActionsAreNotAllowed = OptionalContentIsNotAllowed + 1,

		/// <summary>
		/// PDF/A-1 doesn't allow document open action of the specified type.
		/// </summary>
		DocumentOpenActionTypeIsNotAllowed = DocumentAdditionalActionsAreNotAllowed + 1,

		/// <summary>
		/// PDF/A-1 doesn't allow document metadata to be missing.
		/// </summary>
		DocumentMetadataIsMissing = DocumentOpenActionTypeIsNotAllowed + 1,

		/// <summary>
		/// PDF/A-1 doesn't allow document AcroForm NeedAppearances key.
		/// </summary>
		DocumentAcroFormNeedAppearancesKeyIsNotAllowed = DocumentMetadataIsMissing + 1,

		/// <summary>
		/// PDF/A-1 doesn't allow field widget action.
		/// </summary>
		FieldWidgetActionIsNotAllowed = DocumentAcroFormNeedAppearancesKeyIsNotAllowed + 1,

		/// <summary>
		/// PDF/A-1 doesn't allow field widget additional actions.
		/// </summary>
		FieldWidgetAdditionalActionsAreNotAllowed = FieldWidgetActionIsNotAllowed + 1,

		/// <summary>
		/// PDF/A-1 doesn't allow field widget to be missing appearances.
		/// </summary>
		FieldWidgetAppearanceIsMissing = FieldWidgetAdditionalActionsAreNotAllowed + 1,

		/// <summary>
		/// PDF/A-1 doesn't allow field additional actions.
		/// </summary>
		FieldAdditionalActionsAreNotAllowed = FieldWidgetAppearanceIsMissing + 1,

		/// <summary>
		/// PDF/A-1 doesn't allow specified annotation type.
		/// </summary>
		AnnotationTypeIsNotAllowed = FieldAdditionalActionsAreNotAllowed + 1,

		/// <summary>
		/// PDF/A-1 doesn't allow annotation additional actions.
		/// </summary>
		AnnotationAdditionalActionsAreNotAllowed = AnnotationTypeIsNotAllowed + 1,

		/// <summary>
		/// PDF/A-1 doesn't allow annotation opacity.
		/// </summary>
		AnnotationOpacityIsNotAllowed = AnnotationAdditionalActionsAreNotAllowed + 1,

		/// <summary>
		/// PDF/A-1 doesn't allow annotation to be missing F Key.
		/// </summary>
		AnnotationFKeyIsMissing = AnnotationOpacityIsNotAllowed + 1,

		/// <summary>
		/// PDF/A-1 doesn't allow annotation to be not visible.
		/// </summary>
		AnnotationIsNotVisible = AnnotationFKeyIsMissing + 1,

		/// <summary>
		/// PDF/A-1 doesn't allow annotation to be hidden.
		/// </summary>
		AnnotationIsHidden = AnnotationIsNotVisible + 1,

		/// <summary>
		/// PDF/A-1 doesn't allow annotation to be not printable.
		/// </summary>
		AnnotationIsNotPrintable = AnnotationIsHidden + 1,

		/// <summary>
		/// PDF/A-1 doesn't allow text annotation to be zoomed.
		/// </summary>
		TextAnnotationCanBeZoomed = AnnotationIsNotPrintable + 1,

		/// <summary>
		/// PDF/A-1 doesn't allow text annotation to be rotated.
		/// </summary>
		TextAnnotationCanBeRotated = TextAnnotationCanBeZoomed + 1,

		/// <summary>
		/// PDF/A-1 doesn't allow annotation colors other than RGB.
		/// </summary>
		AnnotationColorIsNotRgb = TextAnnotationCanBeRotated + 1,

		/// <summary>
		/// PDF/A-1 doesn't allow annotation interior colors other than RGB.
		/// </summary>
		AnnotationInteriorColorIsNotRgb = AnnotationColorIsNotRgb + 1,

		/// <summary>
		/// PDF/A-1 doesn't allow annotation missing normal appearance.
		/// </summary>
		AnnotationNormalAppearanceIsMissing = AnnotationInteriorColorIsNotRgb + 1,

		/// <summary>
		/// PDF/A-1 doesn't allow annotation to have multiple appearances.
		/// </summary>
		AnnotationAppearancesAreNotAllowed = AnnotationNormalAppearanceIsMissing + 1,

		/// <summary>
		/// PDF/A-1 doesn't allow annotation to have invalid appearance.
		/// </summary>
		AnnotationAppearanceIsInvalid = AnnotationAppearancesAreNotAllowed + 1,

		/// <summary>
		/// PDF/A-1 doesn't allow specified action type.
		/// </summary>
		AnnotationActionTypeIsNotAllowed = AnnotationAppearanceIsInvalid + 1,

		/// <summary>
		/// PDF/A-1 doesn't allow XObject smask key.
		/// </summary>
		XObjectSoftMaskIsNotAllowed = AnnotationActionTypeIsNotAllowed + 1,

		/// <summary>
		/// PDF/A-1 doesn't allow XObject group key.
		/// </summary>
		XObjectTransparencyGroupIsNotAllowed = XObjectSoftMaskIsNotAllowed + 1,

		/// <summary>
		/// PDF/A-1 doesn't allow ExtGStateSMask key.
		/// </summary>
		ExtendedGraphicStateSoftMaskIsNotAllowed = XObjectTransparencyGroupIsNotAllowed + 1,

		/// <summary>
		/// PDF/A-1 doesn't allow ExtGState BM key.
		/// </summary>
		ExtendedGraphicStateBlendModeIsNotAllowed = ExtendedGraphicStateSoftMaskIsNotAllowed + 1,

		/// <summary>
		/// PDF/A-1 doesn't allow ExtGState CA and ca keys.
		/// </summary>
		ExtendedGraphicStateAlphaChannelIsNotAllowed = ExtendedGraphicStateBlendModeIsNotAllowed + 1,

		/// <summary>
		/// PDF/A-1 doesn't allow ExtGState TR key.
		/// </summary>
		ExtendedGraphicStateTRKeyIsNotAllowed = ExtendedGraphicStateAlphaChannelIsNotAllowed + 1,

		/// <summary>
		/// PDF/A-1 doesn't allow ExtGState TR2 key.
		/// </summary>
		ExtendedGraphicStateTR2KeyIsNotAllowed = ExtendedGraphicStateTRKeyIsNotAllowed + 1,

		/// <summary>
		/// PDF/A-1 doesn't allow ExtGState RI key.
		/// </summary>
		ExtendedGraphicStateRenderingIntentIsNotAllowed = ExtendedGraphicStateTR2KeyIsNotAllowed + 1,

		/// <summary>
		/// PDF/A-1 doesn't allow XObject of image type with Alternates key.
		/// </summary>
		ImageAlternatesKeyIsNotAllowed = ExtendedGraphicStateRenderingIntentIsNotAllowed + 1,

		/// <summary>
		/// PDF/A-1 doesn't allow XObject of image type with OPI key.
		/// </summary>
		ImageOPIKeyIsNotAllowed = ImageAlternatesKeyIsNotAllowed + 1,

		/// <summary>
		/// PDF/A-1 doesn't allow XObject of image type with Interpolate key.
		/// </summary>
		ImageInterpolateKeyIsNotAllowed = ImageOPIKeyIsNotAllowed + 1,

		/// <summary>
		/// PDF/A-1 doesn't allow XObject of image type with specified rendering intent.
		/// </summary>
		ImageRenderingIntentIsNotAllowed = ImageInterpolateKeyIsNotAllowed + 1,

		/// <summary>
		/// PDF/A-1 doesn't allow XObject with OPI key.
		/// </summary>
		XObjectOPIKeyIsNotAllowed = ImageRenderingIntentIsNotAllowed + 1,

		/// <summary>
		/// PDF/A-1 doesn't allow XObject with Subtype2 key.
		/// </summary>
		XObjectSubtype2KeyIsNotAllowed = XObjectOPIKeyIsNotAllowed + 1,

		/// <summary>
		/// PDF/A-1 doesn't allow XObject with PS XObject.
		/// </summary>
		XObjectPSKeyIsNotAllowed = XObjectSubtype2KeyIsNotAllowed + 1,

		/// <summary>
		/// PDF/A-1 doesn't allow XObject with Ref key.
		/// </summary>
		XObjectRefKeyIsNotAllowed = XObjectPSKeyIsNotAllowed + 1,

		/// <summary>
		/// PDF/A-1 doesn't allow PS form XObject.
		/// </summary>
		PostScriptFormXObjectIsNotAllowed = XObjectRefKeyIsNotAllowed + 1,

		/// <summary>
		/// PDF/A-1 doesn't allow not embedded standard font.
		/// </summary>
		StandardPdfFontIsNotAllowed = PostScriptFormXObjectIsNotAllowed + 1,

		/// <summary>
		/// PDF/A-1 requires Type1 fonts to be embedded.
		/// </summary>
		Type1FontIsNotEmbedded = StandardPdfFontIsNotAllowed + 1,

		/// <summary>
		/// PDF/A-1 requires TrueType fonts to be embedded.
		/// </summary>
		TrueTypeFontIsNotEmbedded = Type1FontIsNotEmbedded + 1,

		/// <summary>
		/// PDF/A-1 requires Type0 fonts to be embedded and to have embedded ToUnicode CMap.
		/// </summary>
		Type0FontIsNotEmbedded = TrueTypeFontIsNotEmbedded + 1,

		/// <summary>
		/// PDF/A-1 doesn't allow device dependent color spaces unless there is an appropriate output icc profile registered.
		/// </summary>
		RgbCmykMixIsNotAllowed = Type0FontIsNotEmbedded + 1,

		/// <summary>
		/// Specified output icc profile is for different color space when PDF contains RGB color space in it.
		/// </summary>
		RgbOutputProfileDoesNotMatchDocumentContent = RgbCmykMixIsNotAllowed + 1,

		/// <summary>
		/// Specified output icc profile is for different color space when PDF contains CMYK color space in it.
		/// </summary>
		CmykOutputProfileDoesNotMatchDocumentContent = RgbOutputProfileDoesNotMatchDocumentContent + 1
	}

	/// <summary>
	/// Specifies PDF/A format.
	/// </summary>
	public enum PdfAFormat {

		/// <summary>
		/// PDF/A-1b
		/// </summary>
		PdfA1b,

		/// <summary>
		/// PDF/A-2a
		/// </summary>
		PdfA2a,

		/// <summary>
		/// PDF/A-2b
		/// </summary>
		PdfA2b,

		/// <summary>
		/// PDF/A-2u
		/// </summary>
		PdfA2u,

		/// <summary>
		/// PDF/A-3a
		/// </summary>
		PdfA3a,

		/// <summary>
		/// PDF/A-3b
		/// </summary>
		PdfA3b,

		/// <summary>
		/// PDF/A-3u
		/// </summary>
		PdfA3u
	}
}
