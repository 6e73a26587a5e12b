/*
 * Code-behind for the log view whose tbLogInfo box shows the import status text.
 */
#pragma warning disable 1591

namespace OBDAVIO.Controls.GsImport
{
	using System.Windows.Controls;

	public partial class LogControl : UserControl
	{
		public LogControl()
		{
			this.InitializeComponent();
		}
	}
}
