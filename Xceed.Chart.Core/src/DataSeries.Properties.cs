/*
 * DataSeries is an ArrayList whose elements must match its DataSeriesType. Every write through the
 * indexer, Add, AddRange, SetRange or FillFromEnumerable first passes IsCompatibleType and is then
 * normalized by GetCompatibleObject. Reads that care about empty points go through
 * GetValueForIndex, which resolves DBNull entries with the EmptyDataPoints policy. Evaluate,
 * GetMinValueDbl, GetMaxValueDbl and GetFormattedValue build on it. Sorting and filling from data
 * sources wrap this series alone in a temporary DataSeriesCollection and let that collection do
 * the work.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.OleDb;
using System.Drawing;
using System.Reflection;
using Xceed.Chart.Utilities;
using System.ComponentModel;
using Xceed.Chart.Core;
using Xceed.Chart.Standard;
using Xceed.Chart.GraphicsCore;
using Xceed.Chart.UIControls;

namespace Xceed.Chart.Core
{
	public partial class DataSeries
  {
		#region Public Properties

		/// <summary>
		/// Gets the series type
		/// </summary>
		[Category("General"),Description("Determines the type of objects contained in this data series.")]
		public DataSeriesType
		DataSeriesType
		{
		  get
		  {
				return m_DataSeriesType;
		  }
		}

		/// <summary>
		/// sets/gets the Series name
		/// </summary>
		[Category("General"), Description( "Specifies the Name of the data series." )]
		public string
		Name
		{
		  get
		  {
				return m_sName;
		  }
		  set
		  {
				m_sName = value;
		  }
		}

		/// <summary>
		/// sets/gets the value formatting information;
		/// </summary>
		[Category("Formatting"), Description( "Controls the formatting of the values contained in the data series." )]
		public ValueFormatting ValueFormatting
		{
			get
			{
				return m_ValueFormat;
			}
			set
			{
				m_ValueFormat = value;
			}
		}

		/// <summary>
		/// sets/gets the empty datapoints behavior 
		/// </summary>
		[Category("EmptyDataPoints"), Description( "Controls the way in which empty data points are analized." )]
		public EmptyDataPoints EmptyDataPoints
		{
			get
			{
				if ( m_DataSeriesType != DataSeriesType.Double )
				{
					Exception exp = new Exception("Only data series of type Double support empty data points");
				}
  			return m_EmptyDataPoints;
			}
			set
			{
  			m_EmptyDataPoints = value;
			}
		}

		/// <summary>
		/// sets/gets the database column name
		/// </summary>
		[Category("DataBinding"), Description( "Specifies the column name of the data source bound to this data series." ), DefaultValue("")]
		public string ColumnName
		{
			get
			{
				return m_sColumnName;
			}
			set
			{
				m_sColumnName = value;
			}
		}

		/// <summary>
		///  boolean that specifies wether the series will use the value provided
		///  by this database field name
		/// </summary>
		[Category("DataBinding"), Description( "Specifies whether the DataBinding is enabled for this data series." ), DefaultValue(false)]
		public bool IsBind
		{
			get
			{
				return m_bIsBind;
			}
			set
			{
				m_bIsBind = value;
			}
		}

		#endregion

		/// <summary>
		/// Returns the stored value unchanged unless it is DBNull. An empty point is then resolved
		/// by m_EmptyDataPoints.m_ValueMode. Evaluate, GetMinValueDbl, GetMaxValueDbl and
		/// GetFormattedValue all read through this method, so the chosen mode changes their results
		/// as well. An out-of-range index fails in the base indexer.
		/// </summary>
		public object GetValueForIndex( int index )
		{
			if ( m_DataSeriesType != DataSeriesType.Double )
			{
				Exception exp = new Exception("Only data series of type Double support this method");
			}

			// first we take the object
			object 
			returnObject = this[index];
			
			// if object is OK we return it
			if ( returnObject != System.DBNull.Value )
				return returnObject;

			// otherwise we see what i must do...

			// we have 3 cases:
			// the user skipped the existence of the point, so we return DBNull
			// the user gave a customValue for the empty datapoints, we return that
			// the user wanted average between empty values, so..

			switch ( m_EmptyDataPoints.m_ValueMode )
			{
				// Skip keeps the point empty, so callers see DBNull and leave it out.
				case EmptyDataPointsValueMode.Skip:
					return System.DBNull.Value;
				case EmptyDataPointsValueMode.CustomValue:
					return m_EmptyDataPoints.m_dCustomValue;
				// Average finds the nearest non-empty neighbour on each side and interpolates
				// linearly by index. Example: with values 2, DBNull, DBNull, 8, index 1 finds left
				// 2 at 0 and right 8 at 3, giving 2 + 6 * (1 - 0) / (3 - 0) = 4; index 2 gives 6.
				case EmptyDataPointsValueMode.Average:
				{
					bool
					bLeft = false,
					bRight = false;
	   					
					double
					dLeftVal = 0.0,
					dRightVal = 0.0;

					int
					nLeftIndex = 0,
					nRightIndex = 0;

					int i;

					// we try to get the left object
					for ( i = index - 1; i >= 0 ; i -- )
					{
						if ( this[i] != System.DBNull.Value )
						{
							dLeftVal = CommonFunctions.ToDouble(this[i]);
							nLeftIndex = i;
							bLeft = true;
							break;
						}
					}

					// we try to get the right object
					for ( i = index + 1; i < Count; i ++ )
					{
						if ( this[i] != System.DBNull.Value )
						{
							dRightVal = CommonFunctions.ToDouble(this[i]);
							nRightIndex = i;
							bRight = true;
							break;
						}
					}

					// if not, oh well....
					if ( !bRight && !bLeft )
						return returnObject;

					// With a neighbour on only one side, that neighbour's value is returned as is,
					// with no extrapolation.
					if ( !bRight )
						if (  bLeft )
							return dLeftVal;

					if ( bRight && !bLeft )
						return dRightVal;


					// we calculate the datapoint<->index
					// we have right and left
					// we interpolate.
	      					
					double dVal = dRightVal - dLeftVal;

					// The product with dVal is a double before the division, so the division is
					// not integer division. The divisor is always positive because the left index
					// is below index and the right index is above it.
					double 
					returnValue = 
					dLeftVal + dVal *
					(index - nLeftIndex) / (nRightIndex - nLeftIndex);

					return returnValue;
	 			}
			}
  		// Reached for a mode the switch does not handle, which leaves the point as DBNull.
  		return returnObject;
		}

		/// <summary>
		/// Reads return the stored object as is. Writes are checked against the series type and
		/// normalized by GetCompatibleObject before storage, so the string "3.5" written to a
		/// Double series is stored as the double 3.5. A null value throws at value.GetType() before
		/// any check runs.
		/// </summary>
		public override object this[int index]
		{
			get
			{
				return base[index];
			}
			set
			{
				if ( !IsCompatibleType( value.GetType() ) )
					throw new ArgumentException("The specified object type is not compatible with the data series type");
				base[index] = GetCompatibleObject( value );
			}
		}

		/// <summary>
		/// Follows the same check-then-convert rule as the indexer setter and returns the index
		/// assigned by ArrayList.Add.
		/// </summary>
		public override int Add(object value)
		{
			if ( !IsCompatibleType( value.GetType() ) )
				throw new ArgumentException("The specified object type is not compatible with the data series type");
			return base.Add(GetCompatibleObject( value ));
		}

		/// <summary>
		/// Each element is checked, converted and appended one at a time with base.Add. If an
		/// element is incompatible, the elements before it remain appended when the exception is
		/// thrown.
		/// </summary>
		public override void AddRange(ICollection c)
		{
			if ( c == null )
				throw new ArgumentNullException("The specified collection cannot be a null reference");
			IEnumerator enumerator = c.GetEnumerator();
			if ( enumerator == null )
				throw new Exception("An error occured while obtaining the enumerator from the collection interface");
			enumerator.Reset();
			while( enumerator.MoveNext() )
			{
				if ( !IsCompatibleType( enumerator.Current.GetType() ) )
					throw new Exception("The enumerator contains objects incompatible with the data series type");
				base.Add(GetCompatibleObject( enumerator.Current ));
			}
		}
		
		public override void SetRange(int index, ICollection c)
		{
			if ( c == null )
				throw new ArgumentNullException("The specified collection cannot be a null reference");
			// The whole source must fit inside the existing items: index 2 with 3 items needs
			// Count of at least 5. SetRange never grows the series.
			if ( index < 0 || index + c.Count > Count )
				throw new ArgumentOutOfRangeException("index is not valid");
			IEnumerator enumerator = c.GetEnumerator();
			if ( enumerator == null )
				throw new Exception("An error occured while obtaining the enumerator from the collection interface");
			enumerator.Reset();
			int i=0;
			while( enumerator.MoveNext() )
			{
				if ( !IsCompatibleType( enumerator.Current.GetType() ) )
					throw new Exception("The enumerator contains objects incompatible with the data series type");
				base[index + i] = GetCompatibleObject( enumerator.Current );
				i++;
			}
		}

		/// <summary>
		/// Do a basic sort of the object in the collection (only doubles,string and bool)
		/// </summary>
		/// <param name="order"></param>
		public void Sort( DataSeriesSortOrder order )
		{
			// The type check runs first. Sorting is then delegated to a temporary
			// DataSeriesCollection that holds only this series, using Comparer.Default.
			if ( m_DataSeriesType != DataSeriesType.Double &&
				m_DataSeriesType != DataSeriesType.String &&
				m_DataSeriesType != DataSeriesType.Bool )
			{
				throw new Exception("Only data series of type Double, String or Bool can be sorted with the default Sort operation");
			}
  			
			DataSeriesCollection collection = new DataSeriesCollection();
			((ArrayList)collection).Add( this );
			collection.Sort( order, Comparer.Default );
		}

		/// <summary>
		/// Do a basic sort of the object in the collection
		/// </summary>
		/// <param name="order"></param>
		/// <param name="iComparer"></param>
		public void Sort( DataSeriesSortOrder order, IComparer iComparer)
		{
			// Uses the same delegation as the other Sort overload, but with the caller's comparer
			// and without a type check.
			DataSeriesCollection collection = new DataSeriesCollection();
			((ArrayList)collection).Add( this );
			collection.Sort( order, iComparer );
		}

		/// <summary>
		/// Find a value in the collection
		/// </summary>
		/// <param name="valueToFind"></param>
		/// <returns>The index on he object,or -1</returns>
		public int FindValue(double valueToFind)
		{
			if ( m_DataSeriesType != DataSeriesType.Double )
				throw new Exception("The data series type is not Double");
			int i;
			for ( i = 0; i < Count; i++ )
			{
				if ( CommonFunctions.ToDouble(this[i]) == valueToFind )
					return i;
			}

			return -1;
		}

		/// <summary>
		/// Find the first occurence of a given value in this dataseries;
		/// </summary>
		/// <param name="valueToFind"></param>
		/// <returns></returns>
		public int FindValue( double valueToFind, int startIndex )
		{
			// Runs the same search from startIndex. A start at or beyond Count returns -1.
			if ( startIndex < 0 )
				throw new ArgumentException("The start index cannot be negative");
			

			if ( m_DataSeriesType != DataSeriesType.Double )
				throw new Exception("The data series type is not Double");
			int i;
			for ( i = startIndex; i < Count; i++ )
			{
				if ( CommonFunctions.ToDouble(this[i]) == valueToFind )
					return i;
			}

			return -1;

		}

		/// <summary>
		/// Find the firt occurence of a string value
		/// </summary>
		/// <param name="stringToFind"></param>
		/// <returns></returns>
		public int FindString(string stringToFind)
		{
			// Matches with string ==, which is an ordinal, case-sensitive comparison.
			if ( m_DataSeriesType != DataSeriesType.String )
				throw new Exception("The data series type of is not String");
			int i;
			for ( i = 0; i < Count; i++ )
			{
				if ( ((string)this[i]) == stringToFind )
					return i;
			}

			return -1;
		}

		/// <summary>
		/// Find the first occurence of a string value in this dataseries
		/// </summary>
		/// <param name="stringToFind"></param>
		/// <param name="startIndex"></param>
		/// <returns></returns>
		public int FindString( string stringToFind, int startIndex )
		{
			if ( startIndex < 0 )
				throw new ArgumentException("The start index cannot be negative","startIndex");

			if ( m_DataSeriesType != DataSeriesType.String )
				throw new Exception("The data series type of is not String");
			int i;
			for ( i = startIndex; i < Count; i++ )
			{
				if ( ((string)this[i]) == stringToFind )
					return i;
			}

			return -1;
		}

		/// <summary>
		/// Find the index of the maximum value in this dataseries
		/// </summary>
		/// <returns></returns>
		public int FindMaxValue()
		{
			// Scans raw values from index 0 and keeps the first index holding the strict maximum,
			// so ties go to the earliest index. An empty series gives -1.
			if ( m_DataSeriesType != DataSeriesType.Double )
				throw new Exception("The data series type of is not Double");
			if ( Count == 0 )
				return -1;

			int returnVal = 0;
			double
			dFinalCompareValue = CommonFunctions.ToDouble(this[0]);
			for ( int i = 1; i < Count; i++ )
			{
				if ( CommonFunctions.ToDouble(this[i]) > dFinalCompareValue )
				{
					dFinalCompareValue = CommonFunctions.ToDouble(this[i]);
					returnVal = i;
				}
			}

			return returnVal;
		}

		/// <summary>
		/// Find the index the the minimum value in this dataseries
		/// </summary>
		/// <returns></returns>
		public int FindMinValue()
		{
			// Mirrors FindMaxValue for the minimum, with the same tie and empty-series rules.
			if ( m_DataSeriesType != DataSeriesType.Double )
				throw new Exception("The data series type is not Double");
			if ( Count == 0 )
				return -1;

			int returnVal = 0;
			double
			dFinalCompareValue = CommonFunctions.ToDouble(this[0]);
			for ( int i = 1; i < Count; i++ )
			{
				if ( CommonFunctions.ToDouble(this[i]) < dFinalCompareValue )
				{
					dFinalCompareValue = CommonFunctions.ToDouble(this[i]);
					returnVal = i;
				}
			}

			return returnVal;
		}		

		public void FillRandom(int itemCount)
		{
   			// Replaces the content with itemCount generated items from the shared s_Random. Each
   			// type gets its own shape of item, and a type without a case (such as CursorType) ends
   			// up empty. Items go through Add, so they pass the usual conversion.
   			Clear();

			for ( int i=0; i < itemCount; i++ )
			{				
				switch (this.DataSeriesType)
				{
					case DataSeriesType.Double:
						// Random.Next(100) yields 0 to 99.
						Add(CommonFunctions.ToDouble(s_Random.Next(100)));
						break;

					case DataSeriesType.String:
						Add("str" + s_Random.Next(100).ToString());
						break;

					case DataSeriesType.FillEffect:
					{
						FillEffect 
						fillEffect = 
							new FillEffect();

						// Next(255) yields 0 to 254 for each colour component.
						fillEffect.SetSolidColor(
							Color.FromArgb(s_Random.Next(255),
							s_Random.Next(255),
							s_Random.Next(255)));

						Add(fillEffect);
						break;
					}
					case DataSeriesType.LineProperties:
					{
						LineProperties 
						line = 
							new LineProperties();


						// Line colour components are limited to 0 to 99.
						line.Color = Color.FromArgb( s_Random.Next( 100 ),
							s_Random.Next(100),
							s_Random.Next(100) );

						Add(line);
						break;
					}
					default:
						break;
				}
			}		
		}

		public void FillRandomRange(int itemCount, int from, int to)
		{
			// Both checks run before Clear, so a rejected call leaves the series unchanged.
			// Random.Next(from, to) includes from and excludes to, so FillRandomRange(3, 1, 4)
			// draws from 1, 2 and 3. When from equals to, every value is from.
			if ( m_DataSeriesType != DataSeriesType.Double )
			{
				throw new Exception("The data series does not contain double values");
			}
			if ( from > to )
			{
				throw new ArgumentException("The nFrom value must be smaller then the nTo value", "from to");
			}

			Clear();

			for ( int i=0; i < itemCount; i++ )
			{				
				int
				nRand = s_Random.Next(from, to);

				Add(((double)nRand));
			}		
		}

		public void FillFromDataReader( OleDbDataReader reader, string columnName)
		{
			// Passes a one-element column array and a temporary collection holding only this
			// series to the collection's reader fill. FillFromDataTable and FillFromDataView below
			// follow the same pattern.
			string[] strCols = new string[1];
			strCols[0] = columnName;

			DataSeriesCollection series = new DataSeriesCollection();
			((ArrayList)series).Add( this );
			series.FillFromDataReader( reader, strCols );
		}

		public void FillFromEnumerable(IEnumerable enumerable)
		{
			if ( enumerable == null )
				throw new Exception("The enumerable enumerator cannot be null");
			IEnumerator enumerator = enumerable.GetEnumerator();
			if ( enumerator == null )
				throw new Exception("An error occured while obtaining the enumerator from the enumerable interface");
			enumerator.Reset();
			// Clear runs only after the enumerator is obtained, so a null source leaves the
			// content intact. An incompatible element part way through keeps the items read before
			// it.
			Clear();
			while( enumerator.MoveNext() )
			{
				if ( !IsCompatibleType( enumerator.Current.GetType() ) )
					throw new Exception("The enumerator does not contain objects compatible with this data series");
				base.Add(GetCompatibleObject( enumerator.Current ));
			}
		}

		public void FillFromDataTable( DataTable table, string columnName )
		{
			string[] columns = new string[1];
			columns[0] = columnName;
			DataSeriesCollection collection = new DataSeriesCollection();
			((ArrayList)collection).Add( this );
			collection.FillFromDataTable( table, columns );
		}

		public void FillFromDataView( DataView view, string columnName )
		{
			string[] columns = new string[1];
			columns[0] = columnName;
			DataSeriesCollection collection = new DataSeriesCollection();
			((ArrayList)collection).Add( this );
			collection.FillFromDataView( view, columns );
		}

		/// <summary>
		/// Builds a subset of the indices whose raw value passes the comparison with compareValue.
		/// Indices are added in ascending order without compression, and Compress is called once at
		/// the end. A CompareMethod without a case yields an empty subset. Example: values 1, 5, 3
		/// with More and 2 give indices 1 and 2.
		/// </summary>
		public DataSeriesSubset Filter( CompareMethod compareMethod, double compareValue )
		{
			if ( m_DataSeriesType != DataSeriesType.Double )
			{
				throw new ArgumentException("The series must be of type Double");
			}

			DataSeriesSubset subset = new DataSeriesSubset();

			for ( int i = 0; i < Count; i++ )
			{
				double compareData = CommonFunctions.ToDouble(this[i]);

				switch ( compareMethod )
				{
					case CompareMethod.More:
						if ( compareData > compareValue )
							subset.AddIndexNoCompress( i );
						break;
					case CompareMethod.Less:
						if ( compareData < compareValue )
							subset.AddIndexNoCompress( i );
						break;
					case CompareMethod.Equal:
						if ( compareData == compareValue )
							subset.AddIndexNoCompress( i );
						break;
					case CompareMethod.MoreOrEqual:
						if ( compareData >= compareValue )
							subset.AddIndexNoCompress( i );
						break;
					case CompareMethod.LessOrEqual:
						if ( compareData <= compareValue )
							subset.AddIndexNoCompress( i );
						break;
					case CompareMethod.NotEqual:
						if ( compareData != compareValue )
							subset.AddIndexNoCompress( i );
						break;
					default:
						break;
				}
			}
			subset.Compress();
			return subset;
		}

		/// <summary>
		/// Applies one aggregate, chosen by an exact, case-sensitive name, to the values at the
		/// subset's indices. Values are read through GetValueForIndex, so empty-point substitution
		/// applies and points still DBNull are skipped. An unknown name throws ArgumentException.
		/// When no value qualifies, the result is 0.0.
		/// </summary>
		public double Evaluate(string singleArgumentFormula, DataSeriesSubset subset)
		{
			if ( m_DataSeriesType != DataSeriesType.Double )
			{
				throw new Exception("The data series type must be double");
			}

			double evaluationResult = 0.0;
			object evalData;

			IEnumerator enumerator = subset.GetEnumerator();

			// MIN is the minimum
			if ( singleArgumentFormula == "MIN" )
			{
				bool first = true;
				while( enumerator.MoveNext() )
				{
					// Iteration stops at the first index past the end of the series, so any later
					// indices in the subset are ignored.
					if ( (int)enumerator.Current >=Count  )
						break;

					evalData = GetValueForIndex((int)enumerator.Current);

					if ( evalData != System.DBNull.Value )
					{
						// The first non-empty value seeds the running result, so the initial 0.0
						// never takes part in the comparison.
						if ( first )
						{
							evaluationResult = CommonFunctions.ToDouble(evalData);
							first = false;
						}

						if ( CommonFunctions.ToDouble(evalData) < evaluationResult )
							evaluationResult = CommonFunctions.ToDouble(evalData);
					}
				}
				return evaluationResult;
			}

			// MAX returns the maximum value
			if ( singleArgumentFormula == "MAX" )
			{
				bool first = true;
				while( enumerator.MoveNext() )
				{
					if ( (int)enumerator.Current >= Count  )
						break;
                    
					evalData = GetValueForIndex((int)enumerator.Current);

					if ( evalData != System.DBNull.Value )
					{
						if ( first )
						{
							evaluationResult = CommonFunctions.ToDouble(evalData);
							first = false;
						}

						if ( CommonFunctions.ToDouble(evalData) > evaluationResult )
							evaluationResult = CommonFunctions.ToDouble(evalData);
					}
				}
				return evaluationResult;
			}

			// AVE returns the average value
			if ( singleArgumentFormula == "AVE" )
			{
				int itemsEvaluated = 0;
				while(enumerator.MoveNext())
				{
					if ( (int)enumerator.Current >= Count )
						break;

					evalData = GetValueForIndex((int)enumerator.Current);

					if ( evalData != System.DBNull.Value )
					{
						evaluationResult += CommonFunctions.ToDouble(evalData);
						itemsEvaluated++;
					}
				}
				// Only non-empty values count toward the divisor: values 2, DBNull, 4 under Skip
				// give (2 + 4) / 2 = 3. With no such values, 0.0 is returned and no division
				// happens.
				if ( itemsEvaluated > 0 )
					evaluationResult/=CommonFunctions.ToDouble(itemsEvaluated);

				return evaluationResult;
			}

			// SUM makes the sum of all the values
			if ( singleArgumentFormula == "SUM" )
			{
				while(enumerator.MoveNext())
				{
					if ( (int)enumerator.Current >= Count )
						break;

					evalData = GetValueForIndex((int)enumerator.Current);

					if ( evalData != System.DBNull.Value )
					{
						evaluationResult += CommonFunctions.ToDouble(evalData);
					}
				}
				return evaluationResult;
			}

			if ( singleArgumentFormula == "ABSSUM" )
			{
				while(enumerator.MoveNext())
				{
					if ( (int)enumerator.Current >= Count )
						break;

					evalData = GetValueForIndex((int)enumerator.Current);

					if ( evalData != System.DBNull.Value )
					{
						// Adds absolute values: -3 and 2 give 5, where SUM gives -1.
						evaluationResult += System.Math.Abs(CommonFunctions.ToDouble(evalData));
					}
				}
				return evaluationResult;
			}			

			if ( singleArgumentFormula == "FIRST" )
			{
				// Returns the first double data point in the subet
				while(enumerator.MoveNext())
				{
					// Unlike the other formulas, an out-of-range index is passed over with
					// continue instead of ending the loop.
					if ( (int)enumerator.Current >= Count )
						continue;

					evalData = GetValueForIndex((int)enumerator.Current);

					if ( evalData != System.DBNull.Value )
					{
						evaluationResult = CommonFunctions.ToDouble(evalData);
						break;
					}
				}
				return evaluationResult;
			}

			if ( singleArgumentFormula == "LAST" )
			{
				// Each non-empty value overwrites the result, so the last one in subset order
				// wins.
				while(enumerator.MoveNext())
				{
					if ( (int)enumerator.Current >= Count )
						break;

					evalData = GetValueForIndex((int)enumerator.Current);

					if ( evalData != System.DBNull.Value )
					{
						evaluationResult = CommonFunctions.ToDouble(evalData);
					}
				}
				return evaluationResult;
			}

			throw new ArgumentException("Not a recognized single argument formula name","singleArgumentFormula");

		}

		public void ExtractSubset(DataSeriesSubset subset)
		{
			// Keeps only the indices in the subset. The loop runs from the end so that RemoveAt
			// does not shift indices that are still to be tested.
			for ( int i = this.Count-1; i>=0;i-- )
			{
				if ( !subset.Contains(i) )
					RemoveAt(i);
			}
		}

		public void RemoveSubset(DataSeriesSubset subset)
		{
			// Does the inverse of ExtractSubset and removes the indices in the subset, also
			// walking from the end.
			for ( int i = this.Count-1; i>=0; i-- )
			{
				if ( subset.Contains(i) )
					RemoveAt(i);
			}
		}

		public override object Clone()
		{
			// The clone gets the same type, name and mask, copies of the formatting and
			// empty-point settings, and the same binding fields.
			DataSeries series = new DataSeries(m_DataSeriesType, m_sName, m_DataSeriesMask);

			series.m_ValueFormat = (ValueFormatting)m_ValueFormat.Clone();
			series.m_EmptyDataPoints = (EmptyDataPoints)m_EmptyDataPoints.Clone();

			series.m_bIsBind = m_bIsBind;
			series.m_sColumnName = m_sColumnName;

			for ( int i = 0; i<Count;i++ )
			{
				//don't clone the value!
				switch( m_DataSeriesType )
				{
					// Value-type and string items are added directly. FillEffect and
					// LineProperties items are cloned, so edits to an item in one series do not
					// reach the other. Every item goes through Add and is checked and converted
					// again. A type without a case copies no items.
					case DataSeriesType.Double:
					case DataSeriesType.Bool:
					case DataSeriesType.String:
					case DataSeriesType.CursorType:
   						series.Add(this[i]);
						break;
					case DataSeriesType.FillEffect:
					case DataSeriesType.LineProperties:
					{
						ICloneable clonable = ((ICloneable)this[i]);
						series.Add(clonable.Clone());
						break;
					}
				}
			}

			return series;
		}

		/// <summary>
		/// Picks a DataGrid column style for the element type and, for Double series, for the value
		/// format. A Double format without a case leaves the result null.
		/// </summary>
		public System.Windows.Forms.DataGridColumnStyle GetDataGridColumnStyle()
		{
			System.Windows.Forms.DataGridColumnStyle returnColumn = null;

			switch(m_DataSeriesType)
			{
				case DataSeriesType.Double:
				{
					switch(ValueFormatting.Format)
					{
						case ValueFormat.General:
						{
							// General applies the custom format string from ValueFormatting.
							returnColumn = new System.Windows.Forms.DataGridTextBoxColumn();
							((System.Windows.Forms.DataGridTextBoxColumn)returnColumn).Format = ValueFormatting.CustomFormat;
        					break;
						}
						case ValueFormat.Date:
						{
							returnColumn = new DataGridDateTimeColumnStyle(DataGridDateTimeFormat.Date, ValueFormatting.CustomFormat, ValueFormatting.CultureInfo);
							break;
						}
						case ValueFormat.Number:
						{
							returnColumn = new System.Windows.Forms.DataGridTextBoxColumn();
							break;
						}
						// C, E and P are the standard .NET numeric formats for currency,
						// scientific and percent.
						case ValueFormat.Currency:
						{
							returnColumn = new System.Windows.Forms.DataGridTextBoxColumn();
							((System.Windows.Forms.DataGridTextBoxColumn)returnColumn).Format = "C";
							break;
						}
						case ValueFormat.Scientific:
						{
							returnColumn = new System.Windows.Forms.DataGridTextBoxColumn();
							((System.Windows.Forms.DataGridTextBoxColumn)returnColumn).Format = "E";
							break;
						}
						case ValueFormat.Percent:
						{
							returnColumn = new System.Windows.Forms.DataGridTextBoxColumn();
							((System.Windows.Forms.DataGridTextBoxColumn)returnColumn).Format = "P";
							break;
						}
						// d, D, T and F are the standard .NET date and time formats for short
						// date, long date, long time and full date and time.
						case ValueFormat.DateShort:
						{
							returnColumn = new DataGridDateTimeColumnStyle(DataGridDateTimeFormat.DateShort, "d", ValueFormatting.CultureInfo);
							break;
						}
						case ValueFormat.DateLong:
						{
							returnColumn = new DataGridDateTimeColumnStyle(DataGridDateTimeFormat.DateLong, "D", ValueFormatting.CultureInfo);
							break;
						}
						case ValueFormat.Time:
						{
							returnColumn = new DataGridDateTimeColumnStyle(DataGridDateTimeFormat.Time, "T", ValueFormatting.CultureInfo);
							break;
						}
						case ValueFormat.Date_Time:
						{
							returnColumn = new DataGridDateTimeColumnStyle(DataGridDateTimeFormat.DateTime, "F", ValueFormatting.CultureInfo);
							break;
						}
					}
					break;
				}
				case DataSeriesType.Bool:
				{
					returnColumn = new System.Windows.Forms.DataGridBoolColumn();
					((System.Windows.Forms.DataGridBoolColumn)returnColumn).AllowNull = false;
					break;
				}
				case DataSeriesType.String:
				{
					returnColumn = new System.Windows.Forms.DataGridTextBoxColumn();
  				    break;
				}
				case DataSeriesType.FillEffect:
				{
					returnColumn = new DataGridFillEffectColumnStyle();
  					break;
				}
				case DataSeriesType.LineProperties:
				{
					returnColumn = new DataGridLinePropertiesColumnStyle();
					break;
				}
				case DataSeriesType.CursorType:
				{
					// Reflection lists the public static fields of the CursorType enum, which are
					// its member names, as the combo box entries.
					Type t = typeof(CursorType);
					ArrayList arlList = new ArrayList();
					FieldInfo[] infos = t.GetFields( BindingFlags.Public | BindingFlags.Static );
					foreach( FieldInfo info in infos )
					{
						arlList.Add(info.Name);
					}
					returnColumn = new DataGridComboBoxColumnStyle( arlList, true );
					break;
				}
			}

			return returnColumn;
		}

		#region PrivateMethods

		// Uitility methods 

		internal bool IsIntegerType( Type t )
		{
			if ( t == typeof(int) ||
				t == typeof(long) ||
				t == typeof(short) ||
				t == typeof(int) ||
				t == typeof(long) ||
				t == typeof(ushort) ||
				t == typeof(uint) ||
				t == typeof(ulong) )
  				return true;
			return false;
		}

		/// <summary>
		/// Returns the smallest value over all indices as seen through GetValueForIndex, so
		/// substituted empty points count. Returns DBNull when the series is empty or every point
		/// is still empty.
		/// </summary>
		internal object GetMinValueDbl()
		{
			double
			minVal = 0.0,
			val;

			bool
			first=true;

			object o;

			for ( int i = 0; i < Count; i++ )
			{
				o = GetValueForIndex(i);
				if ( o != System.DBNull.Value )
				{
					val = CommonFunctions.ToDouble(o);
					if ( first )
					{
						minVal = val;
						first = false;
					}
					else
						if ( val < minVal )
					{
						minVal = val;
					}
				}
			}

			if ( first )
				return System.DBNull.Value;

			return minVal;
		}

		/// <summary>
		/// Does the same as GetMinValueDbl for the largest value, with the same DBNull result when
		/// nothing qualifies.
		/// </summary>
		internal object GetMaxValueDbl()
		{
			double
			maxVal = 0.0,
			val;

			bool
			first=true;

			object o;

			for ( int i = 0; i < Count; i++ )
			{
				o = GetValueForIndex(i);
				if ( o != System.DBNull.Value )
				{
					val = CommonFunctions.ToDouble(o);
					if ( first )
					{
						maxVal = val;
						first = false;
					}
					else
						if ( val > maxVal )
					{
						maxVal = val;
					}
				}
			}

			if ( first )
				return System.DBNull.Value;

			return maxVal;
		}

		/// <summary>
		/// Double values pass through empty-point handling. A point that is still DBNull shows the
		/// empty-point label, and all others are formatted by ValueFormatting. Bool gives lowercase
		/// true or false. FillEffect, LineProperties and types without a case give the empty
		/// string.
		/// </summary>
		internal string GetFormattedValue( int index )
		{
			string returnVal="";
			switch( m_DataSeriesType )
			{
				case DataSeriesType.Double:
				{
					object
					objVal = GetValueForIndex( index );
  						
					if (objVal.GetType() == (typeof(DBNull)))
						return m_EmptyDataPoints.m_sLabel;
  					
					double doubleVal = CommonFunctions.ToDouble(objVal);
					returnVal = m_ValueFormat.FormatValue(doubleVal);
					break;
				}
				case DataSeriesType.String:
				{
					returnVal = (string)this[index];
					break;
				}
				case DataSeriesType.Bool:
				{
					if ( (bool)this[index] == true)
						returnVal = "true";
					else
						returnVal = "false";
					break;
				}
				case DataSeriesType.FillEffect:
				{
					break;
				}
				case DataSeriesType.LineProperties:
				{
					break;
				}
       		}

			return returnVal;
		}

		/// <summary>
		/// This gate runs before every store and lists the incoming types each series type accepts.
		/// DBNull is accepted by every listed type, and a series type without a case accepts
		/// nothing. Passing here does not mean conversion succeeds, since GetCompatibleObject may
		/// still turn a value into DBNull.
		/// </summary>
		internal bool IsCompatibleType( Type t )
		{
			switch( m_DataSeriesType )
			{
				case DataSeriesType.Double:
				{
					if ( t == typeof(float) ||
						t == typeof(double) ||
						t == typeof(decimal) ||
						t == typeof(string) ||
						t == typeof(DBNull) ||
						IsIntegerType( t ) )
						return true;
					break;
				}
				case DataSeriesType.String:
				{
					if ( t == typeof(float) ||
						t == typeof(double) ||
						t == typeof(decimal) ||
						t == typeof(bool) ||
						t == typeof(char) ||
						t == typeof(string) ||
						t == typeof(DateTime) ||
						t == typeof(TimeSpan) ||
						t == typeof(DBNull) ||
						IsIntegerType( t ) )
						return true;
					break;
				}
				case DataSeriesType.Bool:
				{
					if ( t == typeof(bool) ||
						t == typeof(float) ||
						t == typeof(double) ||
						t == typeof(decimal) ||
						t == typeof(string) ||
						t == typeof(DBNull) ||
						IsIntegerType( t ) )
						return true;
					break;
				}
				case DataSeriesType.FillEffect:
				{
					if ( t == typeof(FillEffect) ||
						t == typeof(Color) ||
						t == typeof(string) ||
						t == typeof(DBNull) ||
						IsIntegerType( t ) )
						return true;
					break;
				}
				case DataSeriesType.LineProperties:
				{
					if ( t == typeof(LineProperties) ||
						t == typeof(Color) ||
						t == typeof(string) ||
						t == typeof(DBNull) ||
						IsIntegerType( t ) )
						return true;
					break;
				}
				case DataSeriesType.CursorType:
				{
					if ( t == typeof(CursorType) ||
						t == typeof( DBNull ) ||
						IsIntegerType(t) )
						return true;
					break;
				}
				default:
					return false;
			}
			return false;
		}

		/// <summary>
		/// Converts an accepted value into the stored form for the series type. Most conversion
		/// failures become DBNull rather than exceptions, and only null is rejected outright.
		/// </summary>
		internal object GetCompatibleObject( object objIn )
		{
			if ( objIn == null )
				throw new Exception("null is not allowed for data series");
			object returnObj=null;
			switch( m_DataSeriesType )
			{
				case DataSeriesType.Double:
				{
					if ( objIn.GetType() == typeof( string ) )
					{
						try
						{
							// Double.Parse uses the current culture, and text it cannot parse,
							// such as "abc", is stored as DBNull, an empty point.
							returnObj = Double.Parse( (string)objIn );
						}
						catch
						{
							returnObj = System.DBNull.Value;
						}
					}
					else if ( objIn == System.DBNull.Value )
					{
						returnObj = objIn;
					}
					else if ( objIn is IConvertible )
					{
						try
						{
							// Other values convert through IConvertible with the current culture's
							// number format.
							returnObj = ((IConvertible)objIn).ToDouble( System.Globalization.CultureInfo.CurrentCulture.NumberFormat );
						}
						catch
						{
							returnObj = System.DBNull.Value;
						}
					}
					else
					{
						returnObj = (double)objIn;
					}
					break;
				}
				case DataSeriesType.String:
				{
					returnObj = objIn.ToString();
					break;
				}
				case DataSeriesType.Bool:
				{
					if ( objIn.GetType() == typeof( string ) )
					{
						try
						{
							// Boolean.Parse accepts only true or false, ignoring case and
							// surrounding whitespace. Anything else becomes DBNull.
							returnObj = Boolean.Parse( (string)objIn );
						}
						catch
						{
							returnObj = System.DBNull.Value;
						}
					}
					else
					{
						if ( objIn.GetType() == typeof( bool) )
						{
							returnObj = objIn;
						}
						else
						{
							if ( objIn == System.DBNull.Value )
							{
								returnObj = objIn;
							}
							else
							{
								// A number maps to false only when it is exactly zero: 0 gives
								// false, while 0.5 or -1 gives true.
								if ( Convert.ToDouble( objIn ) == 0.0 )
									returnObj = false;
								else
									returnObj = true;
							}
						}
					}
    					break;
				}
				case DataSeriesType.FillEffect:
				{
					if ( objIn.GetType() == typeof( FillEffect ) )
					{
						returnObj = (FillEffect)objIn;
					}
					else
					{
						if ( objIn.GetType() == typeof( Color ) )
						{
							returnObj = new FillEffect((Color)objIn);
						}
						else
						{
							if ( objIn.GetType() == typeof( string ) )
							{
								Color
								col = CommonFunctions.ColorFromString((string)objIn);
								// An unrecognized colour string yields a default FillEffect rather
								// than an error.
								if ( col != Color.Empty )
								{
									returnObj = new FillEffect((Color)col);
								}
								else
								{
									returnObj = new FillEffect();
								}
							}
							else
							{
								if ( objIn == System.DBNull.Value )
								{
									returnObj = new FillEffect();
								}
								else
								{
									if ( IsIntegerType( objIn.GetType() ))
									{
										// An integer is read as packed ARGB. The unchecked cast
										// keeps the low 32 bits, so 4294901760 (0xFFFF0000)
										// becomes -65536, which is opaque red.
										returnObj = new FillEffect(Color.FromArgb( unchecked( (int)Convert.ToInt64( objIn ) ) ));
									}
								}
							}
						}
					}
					// Every resulting FillEffect is bound to this series' current parent before it
					// is stored.
					if ( returnObj is FillEffect )
					{
						((FillEffectBase)returnObj).UpdateBackpointers( m_Parent );
					}
    					break;
				}
				case DataSeriesType.LineProperties:
				{
					if ( objIn.GetType() == typeof( LineProperties ) )
					{
						returnObj = (LineProperties)objIn;
					}
					else
					{
						if ( objIn.GetType() == typeof( Color ) )
						{
							returnObj = new LineProperties(1, (Color)objIn);
						}
						else
						{
							if ( objIn.GetType() == typeof( string ) )
							{
								Color
								col = CommonFunctions.ColorFromString( (string)objIn);
								if ( col != Color.Empty )
								{
									returnObj = new LineProperties(1, col);
								}
								else
								{
									returnObj = new LineProperties();
								}
							}
							else
							{
								if ( objIn == System.DBNull.Value )
								{
									returnObj = new LineProperties();
								}
								else
								{
									if ( IsIntegerType( objIn.GetType() ) )
									{
										// Integers follow the same packed-ARGB rule as for
										// FillEffect.
										returnObj = new LineProperties(1, Color.FromArgb( unchecked( (int)Convert.ToInt64( objIn ) ) ) );
									}
								}
							}
						}
					}
					break;
				}
				case DataSeriesType.CursorType:
				{
					if ( objIn.GetType() == typeof( CursorType ) )
					{
						returnObj = (CursorType)objIn;
					}
					else
					{
						if ( objIn == System.DBNull.Value )
						{
							returnObj = objIn;
						}
						else
						{
							if ( objIn is IConvertible )
							{
								uint
								nVal = 0;
								try
								{
									// The value is converted to an unsigned 32-bit integer.
									// Negative or non-numeric input fails the conversion and
									// yields DBNull, as does any value above 27.
									nVal = ((IConvertible)objIn).ToUInt32( System.Globalization.CultureInfo.CurrentCulture.NumberFormat );
								}
								catch
								{
									return	System.DBNull.Value;
								}

								if ( nVal < 0 ||
									nVal > 27 )
								{
									return System.DBNull.Value;
								}

								returnObj = (CursorType)nVal;
							}
						}
					}
					break;
				}
			}
  			// For a series type without a case, the result is null.
  			return returnObj;
		}

		#endregion
  }
}
