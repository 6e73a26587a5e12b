/*
 * Answer to a renderer connection request: a validity flag, an error message and the URL to
 * connect to, all set once and read-only.
 */
using System;

namespace Xceed.Chart.Server.Service
{
	[Serializable]
	public class ChartRendererInfo
	{
		public ChartRendererInfo(bool bValid, string sError, string sConnectionURL)
		{
			m_bValid = bValid;
			m_sConnectionURL = sConnectionURL;

			m_sError = sError;
		}

		public bool Valid
		{
			get{return m_bValid;}
		}
		public string Error
		{
			get{return m_sError;}
		}
		public string ConnectionURL
		{
			get{return m_sConnectionURL;}
		}

		private bool m_bValid;
		private string m_sError;
		private string m_sConnectionURL;
	}
}
