/*
 * Draws the wall of a radar chart from the chart's radar axis. Render builds a fan of triangles in
 * the 3D scene, one per category, from the centre to the end vectors of neighbouring categories.
 * Render2D fills a single polygon through those end vectors. Both skip an invisible wall and the
 * render passes they don't handle.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Xceed.Chart.GraphicsCore;
using Xceed.Chart.GraphicsGL;
using Xceed.Chart.Graphics2D;

namespace Xceed.Chart.Core
{
	[Serializable]
	[ClassInterface( ClassInterfaceType.AutoDual )]
	public class RadarWall : ChartWall
	{
		#region Construction

		[EditorBrowsable(EditorBrowsableState.Never)]
		public RadarWall()
		{
			this.m_Type = ChartWallType.Radar ;
		}
		
		#endregion // Construction	
		
		#region Render Members
		
		internal void Render( SceneGL scene, RenderPass rm )
		{
			if ( rm == RenderPass.Render2D || rm == RenderPass.RenderAlways2D )
				return;

			if ( m_bVisible == false )
				return;

			// Check if this can be rendered
			if ( scene.CanRenderFE( m_FillEffect ) == false )
				return;

			RadarAxis radarAxis = (RadarAxis)this.m_Chart.Axis(StandardAxis.Radar);

			scene.SetEventSink(this.m_Interactivity,0);

			// Triangle i spans categories i and i+1, and the last one wraps back to category 0 to
			// close the fan; for example, 4 categories give triangles 0-1, 1-2, 2-3 and 3-0.
			for ( int i = 0; i < radarAxis.m_nCategoryCount; i++ ) 
			{
				// Vertical Lines (from base center [0,0,center elevation] to the end per category)
				scene.Triangle2S.v1.SetXYZ( 0, 0, radarAxis.m_fCenterElevation );
				
				if ( i == radarAxis.m_nCategoryCount - 1 )
				{
					scene.Triangle2S.v2 = radarAxis.GetRadianEndVector(0, 0);
				}
				else
				{
					scene.Triangle2S.v2 = radarAxis.GetRadianEndVector(i+1, 0);
				}

				scene.Triangle2S.v3 = radarAxis.GetRadianEndVector( i, 0 );
				
				scene.RenderPrimitive( scene.Triangle2S, m_FillEffect, m_Border );
				
				// if the center elevation is bigger then zero, go from base center to base
				if ( radarAxis.m_fCenterElevation > 0 )
				{
					scene.Triangle2S.v1.SetXYZ( 0, 0, 0 );
					scene.RenderPrimitive( scene.Triangle2S, m_FillEffect, m_Border );
				}
			}
		}

		internal void Render2D( SceneGDI scene, RenderPass rp )
		{
			if ( rp != RenderPass.Normal )
				return;

			if ( m_bVisible == false )
				return;

			// Test if renderable.
			RadarAxis radarAxis = (RadarAxis)this.m_Chart.Axis(StandardAxis.Radar);

			// A polygon needs at least 3 corners, so fewer categories draw nothing; the 3D path
			// has no such check.
			if ( radarAxis.m_nCategoryCount < 3 )
				return;

			// Setup an axis border polygon
			scene.Polygon.m_arrPoints = new System.Drawing.PointF[radarAxis.m_nCategoryCount];
			for( int i = 0; i < radarAxis.m_nCategoryCount; i++ )
			{
				Vector v = radarAxis.GetRadianEndVector(i,0);
				// Only the x and y of each end vector are mapped to scene points through
				// ModelScale.
				scene.Polygon.m_arrPoints[i] = scene.ModelScale( v.x, v.y );
			}

			scene.SetEventSink(this.m_Interactivity,0);

			scene.ActivateFillEffect( m_FillEffect );
			scene.ActivateLineProperties(m_Border, 0);

			// A brush with a mapping gets the chart's begin and end bounds, mapped to scene
			// coordinates, as the fill rectangle; otherwise a unit rectangle is used.
			if(scene.m_ActiveBrush.m_Mapping != null)
			{
				scene.Polygon.m_Rect = scene.MapNormRectPoints( m_Chart.m_fBeginX, m_Chart.m_fBeginY, m_Chart.m_fEndX, m_Chart.m_fEndY );
			}
			else
			{
				scene.Polygon.m_Rect = new System.Drawing.RectangleF( 0, 0, 1, 1 );
			}

			// Render the axis border polygon
			scene.Polygon.Render();
		}
		#endregion // Render Members
	}
}
