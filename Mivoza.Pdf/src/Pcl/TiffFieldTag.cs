namespace Mivoza.Pdf.Pcl
{
	/// <summary>
	/// Values start at 0xFE and rise with gaps; hex and decimal literals are mixed. For example,
	/// T4Options 292 is 0x124, which directly follows GrayResponseCurve at 0x123.
	/// </summary>
	internal enum TiffFieldTag
	{
		NewSubfileType = 0xfe, 
		SubfileType = 0xff, 
		ImageWidth = 0x100, 
		ImageLength = 0x101, 
		BitsPerSample = 0x102, 
		Compression = 0x103, 
		PhotometricInterpretation = 0x106,
		Threshholding = 0x107,
		CellWidth = 0x108, 
		CellLength = 0x109, 
		FillOrder = 0x10A, 
		DocumentName = 0x10D, 
		ImageDescription = 0x10E, 
		Make = 0x10F, 
		Model = 0x110, 
		StripOffsets = 0x111, 
		Orientation = 0x112, 
		SamplesPerPixel = 0x115, 
		RowsPerStrip = 0x116, 
		StripByteCounts = 0x117,
		MinSampleValue = 0x118,
		MaxSampleValue = 0x119, 
		XResolution = 0x11A, 
		YResolution = 0x11B, 
		PlanarConfiguration = 0x11C, 
		PageName = 0x11D, 
		XPosition = 0x11E,
		YPosition = 0x11F, 
		FreeOffsets = 0x120, 
		FreeByteCounts = 0x121, 
		GrayResponseUnit = 0x122,
		GrayResponseCurve = 0x123, 
		/// <summary>
		/// The decimal literals continue the hex run. For example, T6Options 293 is 0x125.
		/// </summary>
		T4Options = 292,
		T6Options = 293, 
		ResolutionUnit = 296, 
		PageNumber = 0x129,
		TransferFunction = 0x12D, 
		Software = 0x131, 
		DateTime = 306, 
		Artist = 0x13B, 
		HostComputer = 0x13C, 
		Predictor = 0x13D, 
		WhitePoint = 318,
		PrimaryChromaticities = 0x13F, 
		ColorMap = 320, 
		HalftoneHints = 321, 
		TileWidth = 0x142, 
		TileLength = 323,
		TileOffsets = 324,
		TileByteCounts = 0x145, 
		InkSet = 332,
		InkNames = 333, 
		NumberOfInks = 334, 
		DotRange = 336, 
		TargetPrinter = 337, 
		ExtraSamples = 338, 
		SampleFormat = 339, 
		SMinSampleValue = 340, 
		SMaxSampleValue = 341, 
		TransferRange = 342, 
		/// <summary>
		/// A second block starts at 0x200. YCbCrSubSampling 530 is 0x212.
		/// </summary>
		JPEGProc = 0x200, 
		JPEGInterchangeFormat = 0x201, 
		JPEGInterchangeFormatLength = 0x202, 
		JPEGRestartInterval = 0x203, 
		JPEGLosslessPredictors = 0x205, 
		JPEGPointTransforms = 0x206, 
		JPEGQTables = 0x207,
		JPEGDCTables = 0x208,
		JPEGACTables = 0x209, 
		YCbCrCoefficients = 0x211, 
		YCbCrSubSampling = 530, 
		YCbCrPositioning = 531,
		ReferenceBlackWhite = 0x214, 
		/// <summary>
		/// This is the only value beyond the 0x2xx range.
		/// </summary>
		Copyright = 0x8298
	}
}
