/*
 * Implements IRebindable for DataSeries. The parent link in m_Parent is set or cleared first, and
 * ReflectorReplicator then carries the change through the series' own members. For FillEffect
 * series, each item is also cast to IRebindable and updated with the same parent.
 */
using System.ComponentModel;
using Xceed.Chart.Utilities;
using Xceed.Chart.Core;
using Xceed.Chart.Standard;
using Xceed.Chart.GraphicsCore;


namespace Xceed.Chart.Core
{
	public partial class DataSeries
  {

		#region IRebindable members

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void UpdateBackpointers( IRebindableParent parent )
		{
			m_Parent = parent;
      ReflectorReplicator repl = new ReflectorReplicator();
			repl.UpdateBackpointers( this, parent );

			// Only FillEffect items are visited; LineProperties items are not rebound here.
			if ( m_DataSeriesType == DataSeriesType.FillEffect )
			{
				foreach( IRebindable effect in this )
				{
					effect.UpdateBackpointers( parent );
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ClearBackpointers()
		{
			m_Parent = null;
      ReflectorReplicator repl = new ReflectorReplicator();
			repl.ClearBackpointers( this );

			if ( m_DataSeriesType == DataSeriesType.FillEffect )
			{
				foreach( IRebindable effect in this )
				{
					effect.ClearBackpointers();
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void CreateNonSerializedObjects()
		{}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public  virtual IRebindableParent GetParent()
		{
			return m_Parent;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual void SetParent( IRebindableParent parent )
		{
			m_Parent = parent;
		}

		#endregion

  }
}
