/*
 * Holds the server-wide chart settings: temporary file handling, event log warnings, and
 * out-of-process rendering through a service manager. XmlSerializer reads and writes it as
 * attributes. RestoreDefaults fills every setting except the root directory.
 * ConfigureServerDependendProperties then supplies that path from the running web application, and
 * it also restores the temp directory default when that value was left empty.
 */
using System;
using System.Web;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.Serialization;

namespace Xceed.Chart.Server
{
  [Serializable]
  [ClassInterface( System.Runtime.InteropServices.ClassInterfaceType.AutoDual )]
  public class GeneralSettings : ICloneable
  {
    /// <summary>
    /// The root directory is cleared here rather than in RestoreDefaults, so a later defaults reset
    /// keeps the path that was mapped from the server.
    /// </summary>
    public GeneralSettings()
    {
      m_sRootDirectory = "";
      RestoreDefaults();
    }

    [XmlAttribute]
    public bool EnableAutoDelete
    {
      get
      {
        return m_bEnableAutoDelete;
      }
      set
      {
        m_bEnableAutoDelete = value;
      }
    }

    /// <summary>
    /// Not serialized directly; the ExpireSpanString attribute below carries the value in XML.
    /// </summary>
    [XmlIgnore]
    public TimeSpan ExpireSpan
    {
      get
      {
        return m_ExpireSpan;
      }
      set
      {
        m_ExpireSpan = value;
      }
    }

    /// <summary>
    /// Round-trips through TimeSpan.ToString and TimeSpan.Parse: "00:01:00" reads back as one
    /// minute. Unparsable text and null both fall back to TimeSpan(0,0,1,0,0), which is 0 days, 0
    /// hours and 1 minute, the same as the default.
    /// </summary>
    [XmlAttribute( "ExpireSpan" )]
    public string ExpireSpanString
    {
      get
      {
        return m_ExpireSpan.ToString();
      }
      set
      {
        try
        {
          m_ExpireSpan = TimeSpan.Parse( value );
        }
        catch( Exception )
        {
          // exception when parsing, fallback to default
          m_ExpireSpan = new TimeSpan( 0, 0, 1, 0, 0 );
        }
      }
    }

    [XmlAttribute]
    public string TempDirectory
    {
      get
      {
        return m_sTempDirectory;
      }
      set
      {
        m_sTempDirectory = value;
      }
    }

    [XmlAttribute]
    public int MaxTempDirectorySize
    {
      get
      {
        return m_nMaxTempDirectorySize;
      }
      set
      {
        m_nMaxTempDirectorySize = value;
      }
    }

    [XmlAttribute]
    public int MaxTempFilesCount
    {
      get
      {
        return m_nMaxTempFilesCount;
      }
      set
      {
        m_nMaxTempFilesCount = value;
      }
    }

    [XmlAttribute]
    public bool GenerateEventLogWarnings
    {
      get
      {
        return m_bGenerateEventLogWarnings;
      }
      set
      {
        m_bGenerateEventLogWarnings = value;
      }
    }

    [XmlAttribute]
    public string FileNamePrefix
    {
      get
      {
        return m_sFileNamePrefix;
      }
      set
      {
        m_sFileNamePrefix = value;
      }
    }

    /// <summary>
    /// Excluded from XML because it is filled at runtime from HttpServerUtility.MapPath, not read
    /// from configuration.
    /// </summary>
    [XmlIgnore]
    public string RootDirectory
    {
      get
      {
        return m_sRootDirectory;
      }
      set
      {
        m_sRootDirectory = value;
      }
    }

    [XmlAttribute]
    public bool UseOutOfProcessRendering
    {
      get
      {
        return m_bUseOutOfProcessRendering;
      }
      set
      {
        m_bUseOutOfProcessRendering = value;
      }
    }

    [XmlAttribute]
    public int TimeoutBetweenRenderRequests
    {
      get
      {
        return m_nTimeoutBetweenRenderRequests;
      }
      set
      {
        m_nTimeoutBetweenRenderRequests = value;
      }
    }

    [XmlAttribute]
    public int MaxRenderRequestAttempts
    {
      get
      {
        return m_nMaxRenderRequestAttempts;
      }
      set
      {
        m_nMaxRenderRequestAttempts = value;
      }
    }

    [XmlAttribute]
    public string ServiceManagerURL
    {
      get
      {
        return m_sServiceManagerURL;
      }
      set
      {
        m_sServiceManagerURL = value;
      }
    }

    [XmlAttribute]
    public string ServiceManagerPassword
    {
      get
      {
        return m_sServiceManagerPassword;
      }
      set
      {
        m_sServiceManagerPassword = value;
      }
    }

    /// <summary>
    /// A member-wise copy gives an independent object, because every instance field is a value type
    /// or an immutable string.
    /// </summary>
    public object Clone()
    {
      return MemberwiseClone();
    }

    /// <summary>
    /// The "~" is an application-relative marker that still has to be resolved against the web
    /// application root.
    /// </summary>
    public void SetDefaultTempDirectory()
    {
      // will be ~ during the configuration
      m_sTempDirectory = "~/XceedTemp";
    }

    /// <summary>
    /// Resets every setting to its built-in value. RootDirectory is left untouched, so a configured
    /// server path survives the reset.
    /// </summary>
    public void RestoreDefaults()
    {
      m_sFileNamePrefix = c_sDefaultFileNamePrefix;

      m_nMaxTempFilesCount = 100;
      m_nMaxTempDirectorySize = 2048;
      m_bEnableAutoDelete = true;
      m_bGenerateEventLogWarnings = false;
      m_ExpireSpan = new TimeSpan( 0, 0, 1, 0, 0 );
      m_sServiceManagerPassword = "";
      m_nTimeoutBetweenRenderRequests = 1000;
      m_nMaxRenderRequestAttempts = 5;
      m_sServiceManagerURL = c_sDefaultServiceManagerURL;
      m_bUseOutOfProcessRendering = false;
      m_sTempDirectory = "~/XceedTemp";
    }

    // for internal use only
    [EditorBrowsable( EditorBrowsableState.Never )]
    public void ConfigureServerDependendProperties( HttpServerUtility server )
    {
      // MapPath("~/") yields the physical folder of the web application root.
      m_sRootDirectory = server.MapPath( "~/" );

      // An empty TempDirectory, for example an empty attribute in the config file, falls back to
      // "~/XceedTemp".
      if( m_sTempDirectory.Length == 0 )
      {
        SetDefaultTempDirectory();
      }
    }

    /// <summary>
    /// Used by RestoreDefaults and shared by all instances.
    /// </summary>
    protected static string c_sDefaultServiceManagerURL = @"http://localhost:8086";
    protected static string c_sDefaultFileNamePrefix = "Xceed_";

    protected string m_sTempDirectory;
    protected string m_sRootDirectory;
    protected bool m_bEnableAutoDelete;
    protected TimeSpan m_ExpireSpan;
    protected int m_nMaxTempFilesCount;
    protected int m_nMaxTempDirectorySize;
    protected string m_sFileNamePrefix;
    protected bool m_bGenerateEventLogWarnings;
    protected bool m_bUseOutOfProcessRendering;
    protected int m_nTimeoutBetweenRenderRequests;
    protected int m_nMaxRenderRequestAttempts;
    protected string m_sServiceManagerURL;
    protected string m_sServiceManagerPassword;
  }
}
