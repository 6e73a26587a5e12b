/*
 * Maps nested child tags of the chart server control to their control types while the page is
 * parsed, and asks the parser to hand it each tag's raw inner text.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Collections;

namespace Xceed.Chart.Server
{
  // for internal use only
  [EditorBrowsable( EditorBrowsableState.Never )]
  public class ChartServerControlBuilder : ControlBuilder
  {
    public override Type GetChildControlType( string tagName, IDictionary attribs )
    {
      if( tagName.EndsWith( "StringHolderCount" ) )
        return typeof( StringHolderCount );
      else if( tagName.EndsWith( "StringHolder" ) )
        return typeof( StringHolder );

      // Any tag whose name ends with neither suffix gets no child type from this builder.
      return null;
    }

    // for internal use only
    [EditorBrowsable( EditorBrowsableState.Never )]
    public override bool NeedsTagInnerText()
    {
      // Returning true tells the ASP.NET page parser to pass the tag's inner text to this builder.
      return true;
    }
  }
}
