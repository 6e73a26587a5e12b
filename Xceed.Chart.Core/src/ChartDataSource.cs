/*
 * Connects a chart's bound data series to either a DataSet or a DbDataAdapter and copies column
 * values into them. InitializeDataSource classifies the source and subscribes to its row events,
 * which are raised again as RowUpdated, and Dispose unsubscribes. FillChartSeries first groups the
 * bound data series by column name in the shared ColumnCollection. It then either reads the rows
 * through a data reader from the adapter's select command or copies the DataSet column by column.
 * For a DataSet, only the first table is used for column names, events and filling.
 */
using System;
using System.Data;
using System.Collections;

namespace Xceed.Chart.Core
{
	internal class ChartDataSource : IDisposable
	{
		#region Constructions/Destruction
		/// <summary>
		/// With no source the type is None and nothing is subscribed, so FillChartSeries only
		/// regroups the bound series.
		/// </summary>
		public ChartDataSource()
		{
			m_ColumnCollection = new ColumnCollection();

			InitializeDataSource( null );
		}

		public ChartDataSource( object dataSource )
		{
			// create a column collection
			m_ColumnCollection = new ColumnCollection();

			InitializeDataSource( dataSource );
		}
		#endregion // Construction

		#region Events
		internal event EventHandler RowUpdated;
		#endregion // Events

		#region Properties
		public object DataSource
		{
			get
			{
				return m_DataSource;
			}
			set
			{
				// Assigning the same reference again is skipped, so its handler is not attached a
				// second time.
				if ( m_DataSource != value )
				{
					InitializeDataSource( value );
				}
			}
		}
		#endregion // Properties

		#region Methods

		public void Dispose()
		{
			DetachFromEvent();
		}

		public void FillChartSeries( Chart chart )
		{
			// Caching the all connected data series
			SortDataSeries( chart ); 

			// A None source matches neither case and leaves every series as it was after the
			// regrouping.
			switch ( m_DataSourceType )
			{
				case ChartDataSourceType.DataAdapter:
				{
					this.UpdateChartFromDataAdapter( chart );
					break;
				}

				case ChartDataSourceType.DataSet:
				{
					this.UpdateChartFromDataSet( chart );
					break;
				}
			}
		}

		/// <summary>
		/// Retrieves all columns names
		/// </summary>
		/// <returns>An array </returns>
		public string[] GetColumnNames()
		{
			// Only the first table's columns are listed. Null, not an empty array, comes back when
			// the schema can't be read or has no tables.
			DataSet scheme = this.GetScheme();
			if ( scheme == null )
				return null;

			if ( scheme.Tables.Count < 1 )
				return null;

			ArrayList arrNames = new ArrayList();
			foreach ( DataColumn dc in scheme.Tables[ 0 ].Columns )
			{
				arrNames.Add( dc.ColumnName );
			}

			return ( string[] )arrNames.ToArray( typeof( string ) );
		}

		/// <summary>
		/// Retrieve all columns
		/// </summary>
		public DataSet GetScheme()
		{
			switch ( m_DataSourceType )
			{
				case ChartDataSourceType.DataAdapter:
				{
					// FillSchema with SchemaType.Source loads only the table structure into a
					// fresh DataSet, without rows.
					DataSet scheme = new DataSet();

					try
					{
						( ( System.Data.Common.DbDataAdapter )m_DataSource ).FillSchema( scheme, SchemaType.Source );
					}
					catch( Exception error )
					{
						// Failures are shown to the user in a message box and turned into a null
						// result instead of propagating.
						System.Windows.Forms.MessageBox.Show( error.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error );

						return null;
					}

					return scheme;
				}

				case ChartDataSourceType.DataSet:
					return ( DataSet )m_DataSource;

				default:
					return null;
			}
		}
		#endregion // Methods

		#region Internal Methods
		/// <summary>
		/// Insure the event is attached to the data source
		/// </summary>
		/// <remarks>
		/// When the chart is cloned, the events gets dropped.
		/// </remarks>
		internal void ReAttachEvent()
		{
			// Only DataSet sources are subscribed again. Each call adds one more RowChanged
			// handler, so it should run only when none is attached.
			if ( m_DataSourceType == ChartDataSourceType.DataSet )
			{
				DataSet ds = ( DataSet )m_DataSource;
				if ( ds.Tables.Count > 0 )
					ds.Tables[ 0 ].RowChanged += new DataRowChangeEventHandler( DataSource_RowChanged );
			}
		}
		#endregion // Internal Methods

		#region Private Methods
		private void SortDataSeries( Chart chart )
		{
			// Clearing first keeps series from an earlier fill from being listed twice.
			m_ColumnCollection.Clear();
			// Sort by "Column Name"
			foreach ( SeriesBase series in chart.m_Series )
			{
				// Get all the connected data series
				DataSeriesCollection dsList = series.GetDataSeries( DataSeriesMask.All,
																	DataSeriesMask.None, 
																	false );

				foreach ( DataSeries ds in dsList )
				{
					// Unbound series are left out of the grouping and keep their values.
					if ( ds.m_bIsBind )
					{
						m_ColumnCollection.Add( ds );
					}
				}
			}
		}

		private void UpdateChartFromDataAdapter( Chart chart )
		{
			// This path runs only for sources that InitializeDataSource classified as
			// DbDataAdapter, which implements IDbDataAdapter.
			System.Data.IDbDataAdapter dataAdapter = m_DataSource as System.Data.IDbDataAdapter;

			// Without a select command or connection the method returns before the try block, so
			// the connection is neither opened nor closed.
			if ( dataAdapter.SelectCommand == null || dataAdapter.SelectCommand.Connection == null )
				return;

			try
			{
				// A connection that is already open is reused as is, but the finally block closes
				// it in every case.
				if ( dataAdapter.SelectCommand.Connection.State != System.Data.ConnectionState.Open )
					dataAdapter.SelectCommand.Connection.Open();

				// Execute the given query string
				System.Data.IDataReader dReader = this.GetReader();

				if ( dReader == null )
					return;

				// CleanUpDataSeries runs once before reading. Each row then appends at most one
				// value to each matching series.
				m_ColumnCollection.CleanUpDataSeries();

				while ( dReader.Read() )
				{
					// Iterate through column collection and update the chart

					int nColumnIndex;
					object colValue;
					foreach ( string colName in m_ColumnCollection.m_Names )
					{
						// -1 marks a name the reader lacks. GetOrdinal throws
						// IndexOutOfRangeException for such a name; the exception is swallowed, so
						// that column is skipped for the row.
						nColumnIndex = -1;
						try
						{
							nColumnIndex = dReader.GetOrdinal( colName );
						}
						catch( IndexOutOfRangeException )
						{
						}
						if ( nColumnIndex != -1 )
						{
							colValue = dReader.GetValue( nColumnIndex );

							// Update all the coresponding chart series
							foreach ( DataSeries column in m_ColumnCollection[ colName ] )
							{
								// Compatibility is tested per value on its runtime type, so a
								// series can receive fewer values than there are rows.
								if ( column.IsCompatibleType( colValue.GetType() ) )
									column.Add( colValue );
							}
						}
					}
				}
			}
			catch( Exception )
			{
			}
			finally
			{
				// Any error while opening or reading ends the fill quietly in the empty catch,
				// keeping whatever values were added so far.
				dataAdapter.SelectCommand.Connection.Close();
			}
		}

		private void UpdateChartFromDataSet( Chart chart )
		{
			DataSet ds = ( DataSet )m_DataSource;

			if ( ds == null )
				return;

			if ( ds.Tables.Count < 1 )
				return;

			DataTable dt = ds.Tables[ 0 ];
			DataColumn dc = null;
			ArrayList dsList = null;

			// Column names missing from the first table leave their series unchanged.
			foreach ( string colName in m_ColumnCollection.m_Names )
			{
				dc = dt.Columns[ colName ];
				if ( dc != null )
				{
					// Update all the coresponding chart series
					dsList = m_ColumnCollection[ colName ];

					foreach ( DataSeries column in dsList )
					{
						// Here compatibility is tested once, on the column's declared type. A
						// matching series is cleared and refilled with one value per row, DBNull
						// cells included; for example, a 5-row table gives each matching series 5
						// values.
						if ( column.IsCompatibleType( dc.DataType ) )
						{
							column.Clear();

							for ( int nRow = 0; nRow < dt.Rows.Count; nRow++ )
							{
								column.Add( dt.Rows[ nRow ][ dc ] );
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Execute a Select Command from a Data Adapter
		/// </summary>
		/// <returns>A DataReader</returns>
		private System.Data.IDataReader GetReader()
		{
			System.Data.IDbDataAdapter dataAdapter = m_DataSource as System.Data.IDbDataAdapter;

			// Checking if the dataAdapter's elements are filled correctly
			if ( dataAdapter.SelectCommand == null || dataAdapter.SelectCommand.Connection == null )
				return null;

			// Only the four listed provider adapters produce a reader. For any other adapter the
			// reader stays null and the caller stops without reading.
			System.Data.IDataReader dReader = null;

			try
			{
				// Retrieve all the data from the chosen data source
				if ( m_DataSource is System.Data.OleDb.OleDbDataAdapter )
				{
					dReader = ( ( System.Data.OleDb.OleDbDataAdapter )m_DataSource ).SelectCommand.ExecuteReader();
				}
				else if ( m_DataSource is System.Data.SqlClient.SqlDataAdapter )
				{
					dReader = ( ( System.Data.SqlClient.SqlDataAdapter )m_DataSource ).SelectCommand.ExecuteReader();
				}
				else if ( m_DataSource is System.Data.OracleClient.OracleDataAdapter )
				{
					dReader = ( ( System.Data.OracleClient.OracleDataAdapter )m_DataSource ).SelectCommand.ExecuteReader();
				}
				else if ( m_DataSource is System.Data.Odbc.OdbcDataAdapter )
				{
					dReader = ( ( System.Data.Odbc.OdbcDataAdapter )m_DataSource ).SelectCommand.ExecuteReader();
				}
			}
			catch( Exception error )
			{
				// Query errors are reported here and become a null result, so the caller's catch
				// never sees them.
				System.Windows.Forms.MessageBox.Show( error.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error );
				return null;
			}

			return dReader;
		}

		private void InitializeDataSource( object dataSource )
		{
			// DataSet is tested first, then DbDataAdapter; anything else, null included, becomes
			// None.
			m_DataSource = dataSource;

			if ( m_DataSource is DataSet )
				m_DataSourceType = ChartDataSourceType.DataSet;
			else if ( m_DataSource is System.Data.Common.DbDataAdapter )
				m_DataSourceType = ChartDataSourceType.DataAdapter;
			else
				m_DataSourceType = ChartDataSourceType.None;

			AttachToEvent();
		}
		#endregion // Private Methods

		#region Event Hooking

		private void AttachToEvent()
		{
			switch ( m_DataSourceType )
			{
				case ChartDataSourceType.DataAdapter:
				{
					// Each provider's RowUpdated event has its own delegate type, so the concrete
					// adapter is tested and the matching DataSource_RowUpdated overload is
					// subscribed. Other DbDataAdapter subclasses get no handler.
					if ( m_DataSource is System.Data.OleDb.OleDbDataAdapter )
						( ( System.Data.OleDb.OleDbDataAdapter )m_DataSource ).RowUpdated += new System.Data.OleDb.OleDbRowUpdatedEventHandler( DataSource_RowUpdated );
					else if ( m_DataSource is System.Data.SqlClient.SqlDataAdapter )
						( ( System.Data.SqlClient.SqlDataAdapter )m_DataSource ).RowUpdated += new System.Data.SqlClient.SqlRowUpdatedEventHandler( DataSource_RowUpdated );
					else if ( m_DataSource is System.Data.OracleClient.OracleDataAdapter )
						( ( System.Data.OracleClient.OracleDataAdapter )m_DataSource ).RowUpdated += new System.Data.OracleClient.OracleRowUpdatedEventHandler( DataSource_RowUpdated );
					else if ( m_DataSource is System.Data.Odbc.OdbcDataAdapter )
						( ( System.Data.Odbc.OdbcDataAdapter )m_DataSource ).RowUpdated += new System.Data.Odbc.OdbcRowUpdatedEventHandler( DataSource_RowUpdated );

					break;
				}

				case ChartDataSourceType.DataSet:
				{
					DataSet ds = ( DataSet )m_DataSource;
					// A DataSet with no tables gets no handler, and tables added later are not
					// watched.
					if ( ds.Tables.Count > 0 )
						ds.Tables[ 0 ].RowChanged += new DataRowChangeEventHandler( DataSource_RowChanged );
					break;
				}
			}
		}

		private void DetachFromEvent()
		{
			switch ( m_DataSourceType )
			{
				case ChartDataSourceType.DataAdapter:
				{
					// New delegates for the same method and instance compare equal to the ones
					// added, so -= removes them.
					if ( m_DataSource is System.Data.OleDb.OleDbDataAdapter )
						( ( System.Data.OleDb.OleDbDataAdapter )m_DataSource ).RowUpdated -= new System.Data.OleDb.OleDbRowUpdatedEventHandler( DataSource_RowUpdated );
					else if ( m_DataSource is System.Data.SqlClient.SqlDataAdapter )
						( ( System.Data.SqlClient.SqlDataAdapter )m_DataSource ).RowUpdated -= new System.Data.SqlClient.SqlRowUpdatedEventHandler( DataSource_RowUpdated );
					else if ( m_DataSource is System.Data.OracleClient.OracleDataAdapter )
						( ( System.Data.OracleClient.OracleDataAdapter )m_DataSource ).RowUpdated -= new System.Data.OracleClient.OracleRowUpdatedEventHandler( DataSource_RowUpdated );
					else if ( m_DataSource is System.Data.Odbc.OdbcDataAdapter )
						( ( System.Data.Odbc.OdbcDataAdapter )m_DataSource ).RowUpdated -= new System.Data.Odbc.OdbcRowUpdatedEventHandler( DataSource_RowUpdated );

					break;
				}

				case ChartDataSourceType.DataSet:
				{
					DataSet ds = ( DataSet )m_DataSource;
					if ( ds.Tables.Count > 0 )
						ds.Tables[ 0 ].RowChanged -= new DataRowChangeEventHandler( DataSource_RowChanged );
					break;
				}
			}
		}

		/// <summary>
		/// Every handler below raises the event again as RowUpdated, with this object as sender and
		/// the original event args.
		/// </summary>
		private void DataSource_RowUpdated( object sender, System.Data.OleDb.OleDbRowUpdatedEventArgs e )
		{
			if ( RowUpdated != null )
				RowUpdated( this, e );
		}

		private void DataSource_RowUpdated( object sender, System.Data.SqlClient.SqlRowUpdatedEventArgs e )
		{
			if ( RowUpdated != null )
				RowUpdated( this, e );
		}

		private void DataSource_RowUpdated( object sender, System.Data.OracleClient.OracleRowUpdatedEventArgs e )
		{
			if ( RowUpdated != null )
				RowUpdated( this, e );
		}

		private void DataSource_RowUpdated( object sender, System.Data.Odbc.OdbcRowUpdatedEventArgs e )
		{
			if ( RowUpdated != null )
				RowUpdated( this, e );
		}

		private void DataSource_RowChanged( object sender, System.Data.DataRowChangeEventArgs e )
		{
			if ( RowUpdated != null )
				RowUpdated( this, e );
		}
		#endregion // Event Hooking

		#region Data Members
		private object m_DataSource;
		/// <summary>
		/// Set only by InitializeDataSource; it picks the path taken by filling, schema reading and
		/// event hooking.
		/// </summary>
		private ChartDataSourceType m_DataSourceType;
		/// <summary>
		/// Rebuilt by SortDataSeries on each fill. Its m_Names holds the column names, and its
		/// indexer gives the bound series for a name.
		/// </summary>
		private ColumnCollection m_ColumnCollection;
		#endregion // Data Members
	}
}
