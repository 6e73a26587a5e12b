/*
 * WhiteIsZero through YCbCr run 0 to 6; CieLab jumps to 8, skipping 7.
 */
namespace Mivoza.Pdf.Pcl
{
	internal enum TiffPhotometric
	{
		WhiteIsZero, 

		BlackIsZero, 
		
		Rgb,
		
		Palette,
		
		TransparencyMask,
		
		Separated,
		
		YCbCr,

		CieLab = 8
	}
}
