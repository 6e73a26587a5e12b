/*
 * Carries the pixel size of a chart to be rendered; the size is fixed at construction, and the
 * parameterless constructor leaves it as the empty Size.
 */
using System;
using System.ComponentModel;
using System.Drawing;

namespace Xceed.Chart.Server.Service
{
  [Serializable]
  [EditorBrowsable(EditorBrowsableState.Never)]
  public class ChartRendererRequest
  {
    public ChartRendererRequest()
    {
    }

    public ChartRendererRequest( Size szSize )
    {
      m_Size = szSize;
    }

    public Size Size
    {
      get
      {
        return m_Size;
      }
    }

    protected Size m_Size;
  }
}
