/*
 * Holds the fill and line appearance for a segment between two consecutive data points of a
 * high-low series. DetermineAppearance normally copies each point's own fill effect and line
 * properties. When either point is empty and the series' empty-point mode is DifferentAppearance,
 * it uses the series' empty-point appearance for both ends. CanRender returns true for any scene
 * and pass.
 */
namespace Xceed.Chart.Core
{
	using System.ComponentModel;

	using Xceed.Chart.GraphicsCore;
	using Xceed.Chart.Standard;

	[EditorBrowsable( EditorBrowsableState.Never )]
	internal class HighLowSegment : Segment
	{
		internal FillEffect m_NextDataPointFE;
		internal LineProperties m_NextDataPointLP;

		internal FillEffect m_CurDataPointFE;
		internal LineProperties m_CurDataPointLP;


		#region segment generation
		public override void DetermineAppearance( DataPoint cur, DataPoint next )
		{
			// True here means each point keeps its own appearance. Marker mode, Normal mode and
			// any other mode leave it true, so only DifferentAppearance switches both ends to the
			// empty-point appearance.
			bool bDataPointEmpty = true;
			if( cur.m_bIsEmptyDP || next.m_bIsEmptyDP )
			{
				switch( m_Series.EmptyDataPointsAppearance.Mode )
				{
					case EmptyDataPointsAppearanceMode.Marker:
						break;
					case EmptyDataPointsAppearanceMode.DifferentAppearance:
						bDataPointEmpty = false;
						break;
					case EmptyDataPointsAppearanceMode.Normal:
						bDataPointEmpty = true;
						break;
				}
			}

			if( bDataPointEmpty )
			{
				m_CurDataPointFE = cur.m_FillEffect;
				m_CurDataPointLP = cur.m_LineProps;
				m_NextDataPointFE = next.m_FillEffect;
				m_NextDataPointLP = next.m_LineProps;
			}
			else
			{
				// The series has empty data points and we have appearances for them.
				m_NextDataPointFE = m_Series.EmptyDataPointsAppearance.m_FillEffect;
				m_NextDataPointLP = m_Series.EmptyDataPointsAppearance.m_LineProps;
				m_CurDataPointFE = m_Series.EmptyDataPointsAppearance.m_FillEffect;
				m_CurDataPointLP = m_Series.EmptyDataPointsAppearance.m_LineProps;
			}
		}
		#endregion

		#region public Methods

		public override bool CanRender( SceneGL scene, RenderPass rp )
		{
			return true;
		}

		#endregion

	}
}
