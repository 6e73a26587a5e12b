/*
 * Creates the Random that the random fill methods share. ReplaceDataSeries swaps the series held
 * in a parent's ref slot for a new one. The old series' type is kept and, when the new series has
 * no name, so is its name. The new series is then bound to the parent.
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
    static DataSeries()
    {
      s_Random = new Random();
    }

    internal static void ReplaceDataSeries(IRebindableParent parent,
 																					 ref DataSeries replacedSeries,
																					 DataSeries replaceWithSeries )
		{
			if ( replaceWithSeries == null )
				throw new Exception("The null value cannot be assigned to a data series property");

			// A replacement of another type is cloned first, so the caller's object keeps its own
			// type. Only the clone's type field is switched, and its items are not converted
			// again.
			if ( replacedSeries.DataSeriesType != replaceWithSeries.DataSeriesType )
			{
				replaceWithSeries = (DataSeries)replaceWithSeries.Clone();
				replaceWithSeries.m_DataSeriesType = replacedSeries.DataSeriesType;
			}

			if ( replaceWithSeries.Name == "" )
			{
				replaceWithSeries.Name = replacedSeries.Name;
			}
			

			replacedSeries = replaceWithSeries;
			replaceWithSeries.UpdateBackpointers( parent );
		}

  }
}
