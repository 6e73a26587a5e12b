namespace Mivoza.Pdf.Pcl
{
	/// <summary>
	/// Values start at 1, not 0, so default(ImageOrientation) matches no member.
	/// </summary>
	internal enum ImageOrientation
	{
		TopLeft = 1, 
		TopRight = 2, 
		BottomRight = 3, 
		BottomLeft = 4, 
		LeftTop = 5, 
		RightTop = 6, 
		RightBottom = 7, 
		LeftBottom = 8
	}
}
