namespace OBDAVIO.Controls.GsImport
{
	using System.Windows.Controls;

	/// <summary>
	/// The error log of the gait-scan 2.6 import; GsImportControl writes tbLogInfo.
	/// </summary>
	public partial class ErrorControl : UserControl
	{
		public ErrorControl()
		{
			this.InitializeComponent();
		}
	}
}
