/*
 * Declares DataSeries as an ArrayList of values typed by DataSeriesType. It is serializable,
 * exposed to COM with an auto-dual interface and edited through DataSeriesConverter. The
 * constructor gives each new series Number formatting, default empty-point settings, an empty
 * column name and binding turned off.
 */
using System;
using System.Collections;
using System.Data.OleDb;
using System.ComponentModel;
using System.Runtime.InteropServices;

using Xceed.Chart.Core;
using Xceed.Chart.Utilities;
using Xceed.Chart.GraphicsCore;
using Xceed.Chart.Standard;
using Xceed.Chart.UIControls;


namespace Xceed.Chart.Core
{
	/// <summary>
	///This class holds a serie of DataSeriesBase objects
	/// </summary>
	[TypeConverter(typeof(DataSeriesConverter))]
	[Serializable]
  [ClassInterface(ClassInterfaceType.AutoDual)]
  public partial class DataSeries : ArrayList, IRebindable, ICloneable
	{
		public DataSeries( DataSeriesType type, string name,  DataSeriesMask mask )
		{
			m_DataSeriesType = type;
			
			m_DataSeriesMask = mask;
			m_sName = name;
			m_ValueFormat = new ValueFormatting();
			m_ValueFormat.Format = ValueFormat.Number;
			m_EmptyDataPoints = new EmptyDataPoints();
			m_sColumnName = "";
			m_bIsBind = false;
		}
  }
}
