namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Defines default font faces types.
	/// </summary>
	public enum PdfStandardFontFace
	{
		/// <summary>
		/// Helvetica font face.
		/// </summary>
		Helvetica, 

		/// <summary>
		/// Bold version of Helvetica font.
		/// </summary>
		HelveticaBold, 

		/// <summary>
		/// Italic version of Helvetica font.
		/// </summary>
		HelveticaItalic, 

		/// <summary>
		/// Bold italic version of Helveica font.
		/// </summary>
		HelveticaBoldItalic, 

		/// <summary>
		/// TimesRoman font face.
		/// </summary>
		TimesRoman, 

		/// <summary>
		/// Bold version of TimesRoman font face.
		/// </summary>
		TimesRomanBold, 

		/// <summary>
		/// Italic version of TimesRoman font face.
		/// </summary>
		TimesRomanItalic, 

		/// <summary>
		/// BoldItalic version of TimesRoman font face.
		/// </summary>
		TimesRomanBoldItalic, 

		/// <summary>
		/// Courier font face.
		/// </summary>
		Courier, 

		/// <summary>
		/// Bold version of courier font face.
		/// </summary>
		CourierBold, 

		/// <summary>
		/// Italic version of courier font face.
		/// </summary>
		CourierItalic, 

		/// <summary>
		/// BoldItalic version of courier font face.
		/// </summary>
		CourierBoldItalic, 

		/// <summary>
		/// Symbol font face.
		/// </summary>
		Symbol, 

		/// <summary>
		/// ZapfDingbats font face.
		/// </summary>
		ZapfDingbats, 

		/// <summary>
		/// HeiseiKakuGothicW5 Japanese font face.
		/// </summary>
		HeiseiKakuGothicW5 = 100, 

		/// <summary>
		/// HeiseiKakuGothicW5 Japanese font face.
		/// </summary>
		HeiseiKakuGothicW5Bold, 

		/// <summary>
		/// HeiseiKakuGothicW5 Japanese font face.
		/// </summary>
		HeiseiKakuGothicW5Italic, 

		/// <summary>
		/// HeiseiKakuGothicW5 Japanese font face.
		/// </summary>
		HeiseiKakuGothicW5BoldItalic, 

		/// <summary>
		/// HeiseiMinchoW3 Japanese font face.
		/// </summary>
		HeiseiMinchoW3, 

		/// <summary>
		/// HeiseiMinchoW3 Japanese font face.
		/// </summary>
		HeiseiMinchoW3Bold, 

		/// <summary>
		/// HeiseiMinchoW3 Japanese font face.
		/// </summary>
		HeiseiMinchoW3Italic, 

		/// <summary>
		/// HeiseiMinchoW3 Japanese font face.
		/// </summary>
		HeiseiMinchoW3BoldItalic, 

		/// <summary>
		/// KozMinProVIRegular Japanese font face.
		/// </summary>
		KozMinProVIRegular, 

		/// <summary>
		/// KozMinProVIRegular Japanese font face.
		/// </summary>
		KozMinProVIRegularBold, 

		/// <summary>
		/// KozMinProVIRegular Japanese font face.
		/// </summary>
		KozMinProVIRegularItalic, 

		/// <summary>
		/// KozMinProVIRegular Japanese font face.
		/// </summary>
		KozMinProVIRegularBoldItalic, 

		/// <summary>
		/// HanyangSystemsGothicMedium Korean font face.
		/// </summary>
		HanyangSystemsGothicMedium, 

		/// <summary>
		/// HanyangSystemsGothicMedium Korean font face.
		/// </summary>
		HanyangSystemsGothicMediumBold, 

		/// <summary>
		/// HanyangSystemsGothicMedium Korean font face.
		/// </summary>
		HanyangSystemsGothicMediumItalic, 

		/// <summary>
		/// HanyangSystemsGothicMedium Korean font face.
		/// </summary>
		HanyangSystemsGothicMediumBoldItalic, 

		/// <summary>
		/// HanyangSystemsShinMyeongJoMedium Korean font face.
		/// </summary>
		HanyangSystemsShinMyeongJoMedium, 

		/// <summary>
		/// HanyangSystemsShinMyeongJoMedium Korean font face.
		/// </summary>
		HanyangSystemsShinMyeongJoMediumBold, 

		/// <summary>
		/// HanyangSystemsShinMyeongJoMedium Korean font face.
		/// </summary>
		HanyangSystemsShinMyeongJoMediumItalic, 

		/// <summary>
		/// HanyangSystemsShinMyeongJoMedium Korean font face.
		/// </summary>
		HanyangSystemsShinMyeongJoMediumBoldItalic, 

		/// <summary>
		/// MonotypeHeiMedium font face.
		/// </summary>
		MonotypeHeiMedium, 

		/// <summary>
		/// MonotypeHeiMedium font face.
		/// </summary>
		MonotypeHeiMediumBold, 

		/// <summary>
		/// MonotypeHeiMedium font face.
		/// </summary>
		MonotypeHeiMediumItalic, 

		/// <summary>
		/// MonotypeHeiMedium font face.
		/// </summary>
		MonotypeHeiMediumBoldItalic, 

		/// <summary>
		/// MonotypeSungLight font face.
		/// </summary>
		MonotypeSungLight, 

		/// <summary>
		/// MonotypeSungLight font face.
		/// </summary>
		MonotypeSungLightBold, 

		/// <summary>
		/// MonotypeSungLight font face.
		/// </summary>
		MonotypeSungLightItalic, 

		/// <summary>
		/// MonotypeSungLight font face.
		/// </summary>
		MonotypeSungLightBoldItalic, 

		/// <summary>
		/// SinoTypeSongLight font face.
		/// </summary>
		SinoTypeSongLight, 

		/// <summary>
		/// SinoTypeSongLight font face.
		/// </summary>
		SinoTypeSongLightBold, 

		/// <summary>
		/// SinoTypeSongLight font face.
		/// </summary>
		SinoTypeSongLightItalic, 

		/// <summary>
		/// SinoTypeSongLight font face.
		/// </summary>
		SinoTypeSongLightBoldItalic
	};
}
