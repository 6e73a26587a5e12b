namespace Mivoza.Pdf.Pcl
{
	/// <summary>
	/// Members run implicitly from 0 to 29. currentQuery is set explicitly to 21, so it shares its
	/// value with MonotypeHeiMediumItalic.
	/// </summary>
	internal enum CjkFontFace
	{
		HeiseiKakuGothicW5, 

		HeiseiKakuGothicW5Bold, 

		HeiseiKakuGothicW5Italic, 

		HeiseiKakuGothicW5BoldItalic, 
		
		HeiseiMinchoW3, 
		
		HeiseiMinchoW3Bold, 
		
		HeiseiMinchoW3Italic, 
		
		HeiseiMinchoW3BoldItalic, 
		
		KozMinProVIRegular, 
		
		KozMinProVIRegularBold, 
		
		KozMinProVIRegularItalic, 

		KozMinProVIRegularBoldItalic, 
		
		HanyangSystemsGothicMedium, 
		
		HanyangSystemsGothicMediumBold, 

		HanyangSystemsGothicMediumItalic, 
		
		HanyangSystemsGothicMediumBoldItalic, 
		
		HanyangSystemsShinMyeongJoMedium, 
		
		HanyangSystemsShinMyeongJoMediumBold, 
		
		HanyangSystemsShinMyeongJoMediumItalic,
		
		HanyangSystemsShinMyeongJoMediumBoldItalic, 
		
		MonotypeHeiMedium, 
		
		MonotypeHeiMediumBold, 
		
		MonotypeHeiMediumItalic, 
		
		MonotypeHeiMediumBoldItalic, 
		
		MonotypeSungLight, 
		
		MonotypeSungLightBold, 
		
		MonotypeSungLightItalic, 
		
		MonotypeSungLightBoldItalic, 
		
		SinoTypeSongLight,
		
		SinoTypeSongLightBold, 
		
		SinoTypeSongLightItalic,

		/// <summary>
		/// This value is explicit and equals the implicit value of MonotypeHeiMediumItalic.
		/// </summary>
		currentQuery = 21
	}
}
