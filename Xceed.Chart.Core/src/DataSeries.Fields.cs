/*
 * Holds the state that the other DataSeries parts share: element type, mask, formatting,
 * empty-point policy, name, binding column and flag, a static Random, and the rebinding parent,
 * which is excluded from serialization.
 */
using System;
using System.Data.OleDb;

using Xceed.Chart.Core;
using Xceed.Chart.Utilities;
using Xceed.Chart.GraphicsCore;
using Xceed.Chart.Standard;

namespace Xceed.Chart.Core
{
	public partial class DataSeries
  {
    internal DataSeriesMask    m_DataSeriesMask;

		protected DataSeriesType    m_DataSeriesType;
		protected ValueFormatting   m_ValueFormat;
		protected EmptyDataPoints   m_EmptyDataPoints;

		protected String   m_sName;
		
		internal String    m_sColumnName;
		internal bool      m_bIsBind;

		[NonSerialized()]
		private static Random    s_Random;
		[NonSerialized()]
		protected IRebindableParent		m_Parent;
  }
}
