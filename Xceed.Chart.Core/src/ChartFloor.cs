/*
 * Draws the floor of a 3D chart as a wall of type Floor. RenderPolygons fills the slab and then
 * draws the category and series stripes lying on it. RenderLines draws the floor's border edges,
 * then major and minor gridlines for every horizontal axis and for the depth axis. Geometry comes
 * from the chart's begin and end extents and from the floor's own width, which gives the slab its
 * thickness. The border and gridline passes share one WallsRenderInfo by reference, and its
 * bMustRender flags let a gridline that falls on a floor edge claim that edge so it is added only
 * once.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

using Xceed.Chart.GraphicsGL;
using Xceed.Chart.Utilities;
using Xceed.Chart.GraphicsCore;

namespace Xceed.Chart.Core
{
	/// <summary>
	/// Properties defining the chart floor appearance and behaviour
	/// </summary>
	
	[ Serializable, ClassInterface( ClassInterfaceType.AutoDual ) ]
	public class ChartFloor : ChartWall
	{
		/// <include file='doc_include.xml' path='Xceed/Keyword[@name="ConstructorNoParameters"]/summary/*'/>
		[ EditorBrowsable( EditorBrowsableState.Never ) ]
		public ChartFloor() : base()
		{
			// Base construction runs first; only the wall type sets a floor apart from a plain
			// ChartWall.
			m_Type = ChartWallType.Floor;
		}	
	
		#region internal methods
	
		internal override void RenderPolygons( SceneGL scene, RenderPass rm )
		{
			// A hidden floor draws neither its body nor its stripes. The stripes are drawn after
			// the body, each call setting its own polygon offset.
			if( !m_bVisible )
				return;
				
			RenderWallBody( scene );
			RenderCategoriesStripes( scene );
			RenderSeriesStripes( scene );
		}
		
		internal override void RenderLines( SceneGL scene, ref WallsRenderInfo w )
		{
			RenderWallBorders( scene, ref w );

			// Major passes run before minor ones. When a major and a minor tick both land on a
			// floor edge, the major line claims it through the shared bMustRender flag and the
			// minor one is skipped.
			RenderCategoriesGridlines( scene, ref w, true );
			RenderCategoriesGridlines( scene, ref w, false );
			RenderSeriesGridlines( scene, ref w, true );
			RenderSeriesGridlines( scene, ref w, false );
		}

		#endregion
		
		#region private methods
		
		private void RenderWallBody( SceneGL scene )
		{
			// When the fill effect cannot be rendered, nothing is drawn at all, including the side
			// faces.
			if( !scene.CanRenderFE( m_FillEffect ) )
				return;

			scene.ActivateFillEffect( m_FillEffect );
			scene.SetEventSink( m_Interactivity, 0 );

			GLQuad quad = scene.Quad;

			// The neighbouring walls are fetched so that the floor's side faces can be left out
			// where a visible, opaque wall already covers them.
			ChartWall wallBack 	= m_Chart.Wall( ChartWallType.Back );
			ChartWall wallFront  = m_Chart.Wall( ChartWallType.Front );
			ChartWall wallLeft   = m_Chart.Wall( ChartWallType.Left );
			ChartWall wallRight  = m_Chart.Wall( ChartWallType.Right );
			
			float x1			   			= m_Chart.m_fBeginX;
			float x2			   			= m_Chart.m_fEndX;
			// y12 is the chart's begin Y and y2 its outer begin Y; the slab's side faces span
			// between these two heights.
			float y12						= m_Chart.m_fBeginY;
			float y2			   			= m_Chart.m_fOuterBeginY;
			float z2			   			= m_Chart.m_fEndZ;
			float z1			   			= m_Chart.m_fBeginZ;

			// With a texture active, the generation planes are anchored at the (x1, z1) corner,
			// with one point running along Z to z2 and one along X to x2, so the texture maps
			// across the floor's extent.
			if( scene.CurrentTexture != null )
			{
				Vector origin		= new Vector(
														x1, 0, z1 );
				Vector normalS		= new Vector(
															x1, 0, z2 );
				Vector normalT		= new Vector(
															x2, 0, z1 );
				
				scene.CurrentTexture.SetTextureGenerationPlanes( ref origin, ref normalS, ref normalT );
			}
		
			//	The top and bottom faces, which are parallel to the chart axes.
			//	Use GLQuad.FloorSpecialRender().
			quad.FloorSpecialRender( x1, x2, z2, z1, y12, y2 );

			//	The top and bottom faces, which are perpendicular to the chart axes.
			//	Use GLQuad.Render().
			if( m_fWidth > 0 || !m_FillEffect.IsTransparent() )
			{
				// The face at y2 is skipped only when the floor has zero width and a transparent
				// fill, since then there is no slab and nothing visible to draw.
				SetTopBottomTextureFace( scene );//	Set texture rotation angles depending on face number.
				// This offset is smaller than the one used for the side faces below, so the two
				// groups of faces are pushed back in depth by different amounts.
				scene.PolygonOffsetNF( 0.5f, 1 );
				quad.v1.SetXYZ( x2, y2, z1 );
				quad.v2.SetXYZ( x1, y2, z1 );
				quad.v3.SetXYZ( x1, y2, z2 );
				quad.v4.SetXYZ( x2, y2, z2 );
				quad.Render();
			}
			
			//	The lateral faces.
			//	Use GLQuad.Render().
			scene.PolygonOffsetNF( 1.0f, 2 );
			// Side faces exist only when the floor has thickness. Each one is drawn only if the
			// wall standing on that edge is hidden or transparent; otherwise that wall would cover
			// it.
			if( m_fWidth > 0 )
			{
				SetFrontBackTextureFace( scene );//	Set texture rotation angles depending on face number.
				if( !wallFront.m_bVisible ||
					  wallFront.FillEffect.IsTransparent() )
				{
					quad.v1.SetXYZ( x1, y2, z1 );
					quad.v2.SetXYZ( x2, y2, z1 );
					quad.v3.SetXYZ( x2, y12, z1 );
					quad.v4.SetXYZ( x1, y12, z1 );
					quad.Render();
				}
				if( !wallBack.m_bVisible ||
					  wallBack.FillEffect.IsTransparent()	)
				{
					quad.v1.SetXYZ( x2, y2, z2 );
					quad.v2.SetXYZ( x1, y2, z2 );
					quad.v3.SetXYZ( x1, y12, z2 );
					quad.v4.SetXYZ( x2, y12, z2 );
					quad.Render();
				}

				SetLeftRightTextureFace( scene );//	Set texture rotation angles depending on face number.
				if( !wallLeft.m_bVisible ||
					  wallLeft.FillEffect.IsTransparent() )
				{
					quad.v1.SetXYZ( x1, y2, z2 );
					quad.v2.SetXYZ( x1, y2, z1 );
					quad.v3.SetXYZ( x1, y12, z1 );
					quad.v4.SetXYZ( x1, y12, z2 );
					quad.Render();
				}
				if( !wallRight.m_bVisible ||
					  wallRight.FillEffect.IsTransparent() )
				{
					quad.v1.SetXYZ( x2, y2, z1 );
					quad.v2.SetXYZ( x2, y2, z2 );
					quad.v3.SetXYZ( x2, y12, z2 );
					quad.v4.SetXYZ( x2, y12, z1 );
					quad.Render();
				}
			}
		}

		private void RenderWallBorders( SceneGL scene, ref WallsRenderInfo w )
		{
			if( !m_bVisible )
				return;
			if( !m_Border.CanRender() )
				return;

			scene.ActivateLineProperties( m_Border );
			scene.SetEventSink( m_Interactivity, 0 );

			GLLineArray line = scene.LineArray;
			w.x23y2z2.Draw( line );
			w.x23y2z3.Draw( line );
			w.z23x2y2.Draw( line );
			w.z23x3y2.Draw( line );
			// The y12 edges and the y1 edges bound the slab's thickness, so they are drawn only
			// when the width is positive.
			if( m_fWidth > 0 )
			{
				w.y12x3z2.Draw( line );
				w.y12x2z2.Draw( line );
				w.y12x2z3.Draw( line );
				w.y12x3z3.Draw( line );
				w.x23y1z2.Draw( line );
				w.x23y1z3.Draw( line );
				w.z23x2y1.Draw( line );
				w.z23x3y1.Draw( line );
			}
			// Flushes the line array while the border's line properties are active.
			line.RenderBorder();
		}
		
		private void RenderCategoriesGridlines( SceneGL scene, ref WallsRenderInfo w, bool bMajor )
		{
			//	It is important that we understand the functions being called here.. all the inner functions 
			//	OF SceneGL are called only when a change in Line type or event parent occurs

			float fCoord;

			Vector v1 = new Vector(0);
			Vector v2 = new Vector(0);
			v1.y = m_Chart.m_fBeginY;
			v2.y = v1.y;

			TypedArrayList ticks;
			v1.z = m_Chart.m_fBeginZ;
			v2.z = m_Chart.m_fEndZ;

			//	Render a line for every major/minor tick
			//	with the proper color/style.
			foreach( Axis axis in m_Chart.m_Axes )
			{
				// Only horizontal axes produce floor lines that run along Z. Each horizontal axis
				// gets its own pass with its own line properties and event sink.
				if( axis.m_AxisOrientation == AxisOrientation.Horizontal )
				{
					if( bMajor )
					{
						if( !axis.GetMajorShowAtWall( ChartWallType.Floor ) ||
							!axis.m_MajorLineProps.CanRender() )
							continue;

						ticks = axis.m_Scale.m_arrMajorTicks;
						scene.ActivateLineProperties( axis.m_MajorLineProps );
					}
					else
					{
						if( !axis.GetMinorShowAtWall( ChartWallType.Floor ) ||
							!axis.m_MinorLineProps.CanRender() )
							continue;

						ticks = axis.m_Scale.m_arrMinorTicks;
						scene.ActivateLineProperties( axis.m_MinorLineProps );
					}
			
					scene.SetEventSink( axis.m_Interactivity, 0 );

					for( int iTick = 0; iTick < ticks.Count; ++iTick )
					{
						// Each tick value is mapped to an X coordinate, and ticks that fall
						// outside the ruler are dropped.
						fCoord = axis.GetValueCoordinate( Convert.ToDouble( ticks[ iTick ] ) );
							
						if( axis.IsCoordinateInRuler ( fCoord ) )
						{
							// A line exactly on the floor's begin or end X coincides with a floor
							// edge. The first pass to reach it clears that edge's bMustRender flag
							// and draws it; any later pass, such as the minor pass or another
							// horizontal axis, skips it. The test uses exact float equality.
							if( fCoord == m_Chart.m_fBeginX )
							{
								if( !w.z23x2y2.bMustRender ) continue;
								w.z23x2y2.bMustRender = false;
							}
							else if( fCoord == m_Chart.m_fEndX )
							{
								if( !w.z23x3y2.bMustRender ) continue;
								w.z23x3y2.bMustRender = false;
							}
							v1.x = fCoord;
							v2.x = fCoord;
							scene.LineArray.AddLine( ref v1, ref v2 );
						}
					}
					// Flushing once per axis keeps each axis's lines under the line properties
					// activated for that axis.
					scene.LineArray.RenderBorder();
				}
			}
		}

		private void RenderSeriesGridlines( SceneGL scene, ref WallsRenderInfo w, bool bMajor )
		{
			//	It is important that we understand the functions being called here.. all the inner functions 
			//	OF SceneGL are called only when a change in Line type or event parent occurs

			//	Floor depth lines correspond to the ticks of the depth axis.
			TypedArrayList ticks;
			// Floor lines parallel to X come only from the depth axis. Each is placed at a tick's
			// Z coordinate and spans from begin X to end X.
			Axis axis = m_Chart.m_Axes.GetAxis( ( int )StandardAxis.Depth );
			float fCoord;

			if( bMajor )
			{
				if( !axis.GetMajorShowAtWall( ChartWallType.Floor ) ||
					!axis.m_MajorLineProps.CanRender() )
					return;

				ticks = axis.m_Scale.m_arrMajorTicks;
				scene.ActivateLineProperties( axis.m_MajorLineProps );
			}
			else
			{
				if( !axis.GetMinorShowAtWall( ChartWallType.Floor ) ||
					!axis.m_MinorLineProps.CanRender() )
					return;

				ticks = axis.m_Scale.m_arrMinorTicks;
				scene.ActivateLineProperties( axis.m_MinorLineProps );
			}

			scene.SetEventSink( axis.m_Interactivity, 0 );

			Vector v1 = new Vector( m_Chart.m_fBeginX, m_Chart.m_fBeginY, 0 );
			Vector v2 = new Vector( m_Chart.m_fEndX,   m_Chart.m_fBeginY, 0 );

			for( int iTick = 0; iTick < ticks.Count; ++iTick )
			{
				fCoord = axis.GetValueCoordinate( Convert.ToDouble( ticks[ iTick ] ) );

				if( axis.IsCoordinateInRuler ( fCoord ) )
				{
					// Same edge rule as for category lines, but along Z: begin Z matches edge
					// x23y2z3 and end Z matches x23y2z2.
					if( fCoord == m_Chart.m_fBeginZ )
					{
						if( !w.x23y2z3.bMustRender ) continue;
						w.x23y2z3.bMustRender = false;
					}
					else if( fCoord == m_Chart.m_fEndZ )
					{
						if( !w.x23y2z2.bMustRender ) continue;
						w.x23y2z2.bMustRender = false;
					}

					v1.z = fCoord;
					v2.z = fCoord;
					scene.LineArray.AddLine( ref v1, ref v2 );
				}
			}
			scene.LineArray.RenderBorder();
		}

		/// <include file='doc_include.xml' path='Xceed/Keyword[@name="RenderCategoriesStripes" and contains(@name,"ChartFloor")]/summary/*'/>
		private void RenderCategoriesStripes( SceneGL scene )
		{
			//	We know for sure that the floor is there and can be seen.

		    scene.PolygonOffsetNF( fStripesPOFactor1, fStripesPOUnits1 );
			
			float dim1, dim2;

			// One StripeBar is reused for every stripe. Its Y size and centre are fixed to the
			// floor slab, and only X changes per stripe. With chart height 100 and floor width 5,
			// the centre is at -52.5, so the bar spans Y from -55 to -50.
			StripeBar stripebar = new StripeBar();
			stripebar.Dimensions.y = m_fWidth;
			stripebar.Dimensions.z = m_Chart.m_fDepth;

			stripebar.Center.y = -( m_Chart.m_fHeight + m_fWidth ) / 2;
			stripebar.Center.z = 0;
			
			stripebar.SkipLeftRight();

			//	Render categories stripes.
			foreach( Axis axis in m_Chart.m_Axes )
			{
				if( axis.m_AxisOrientation != AxisOrientation.Horizontal )
					continue;

				foreach( AxisStripe stripe in axis.m_AxisStripes )
				{
					if( stripe.GetShowAtWall( ChartWallType.Floor ) &&
						scene.CanRenderFE( stripe.m_FillEffect ) )
					{
						scene.SetEventSink( stripe.m_Interactivity, 0 );

						//	Get the common stripe coordinates.
						axis.GetStriplineCoordinates( stripe, out dim1, out dim2 );

						//	Fill StripeBar dimensions..
						stripebar.Dimensions.x = Math.Abs( dim2 - dim1 );
						// For stripe coordinates 10 and 30, the bar is 20 wide and centred at 20;
						// the Math.Abs above allows dim1 to exceed dim2.
						stripebar.Center.x = ( dim2 + dim1 ) / 2;

						scene.ActivateFillEffect( stripe.m_FillEffect );
						
						stripebar.Render( scene );
					}
				}
			}
		}

		private void RenderSeriesStripes( SceneGL scene )
		{
			//	Use the depth axis for stripes rendering.

			float dim1, dim2;

			Axis axis = m_Chart.Axis( StandardAxis.Depth );

			scene.PolygonOffsetNF( fStripesPOFactor1, fStripesPOUnits1 );
			
			// Mirrors the category stripes with the axes swapped. The bar spans the full chart
			// width in X and the floor's thickness in Y, and only its Z size and centre vary for
			// each stripe of the depth axis.
			StripeBar stripebar = new StripeBar();
			stripebar.Dimensions.x = m_Chart.m_fWidth;
			stripebar.Dimensions.y = m_fWidth;

			stripebar.Center.x = 0;
			stripebar.Center.y = -( m_Chart.m_fHeight + m_fWidth ) / 2;


			stripebar.SkipFrontBack();

			//	Render series stripes.
			foreach( AxisStripe stripe in axis.m_AxisStripes )
			{
				if( stripe.GetShowAtWall( ChartWallType.Floor ) &&
					scene.CanRenderFE( stripe.m_FillEffect ) )
				{
					//	Get the common stripe coordinates.
					axis.GetStriplineCoordinates( stripe, out dim1, out dim2 );

					//	Fill StripeBar dimensions..
					stripebar.Dimensions.z = Math.Abs( dim2 - dim1 );
					stripebar.Center.z = ( dim2 + dim1 ) / 2;

					scene.ActivateFillEffect( stripe.m_FillEffect );
					scene.SetEventSink( stripe.m_Interactivity, 0 );

					stripebar.Render( scene );
				}
			}
		}
		
		#endregion
	}
}
