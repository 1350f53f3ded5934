// Stand-in for the host toolset's services, which no registry serves: its preferences, kept in a file
// in the user's application-data folder, its main form's screen check, and its campaign manager,
// which has no campaign open here.
using System;
using System.Collections;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;

namespace NWN2Toolset
{
  public class NWN2ToolsetPreferences
  {
    public static readonly NWN2ToolsetPreferences Instance = new NWN2ToolsetPreferences();

    public NWN2ToolsetPreferences()
    {
      Windows = new NWN2WindowPreferences( Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.ApplicationData ), "WorldMapEditor.prefs" ) );
    }
    public NWN2WindowPreferences Windows { get; private set; }
  }

  /// <summary>
  /// Window preferences by key, written to their file on every change.
  /// </summary>
  public class NWN2WindowPreferences
  {
    private string m_sFilename;
    private Hashtable m_cPrefs = new Hashtable();

    public NWN2WindowPreferences( string sFilename )
    {
      m_sFilename = sFilename;
      if ( File.Exists( sFilename ) )
        using ( FileStream cStream = File.OpenRead( sFilename ) )
          m_cPrefs = (Hashtable)new BinaryFormatter().Deserialize( cStream );
    }
    public bool ContainsGenericWindowPref( string sKey )
    {
      return m_cPrefs.ContainsKey( sKey );
    }
    public object GetGenericWindowPref( string sKey )
    {
      return m_cPrefs[sKey];
    }
    public void SetGenericWindowPref( string sKey, object cValue )
    {
      m_cPrefs[sKey] = cValue;
      Directory.CreateDirectory( Path.GetDirectoryName( m_sFilename ) );
      using ( FileStream cStream = File.Create( m_sFilename ) )
        new BinaryFormatter().Serialize( cStream, m_cPrefs );
    }
  }

  public class NWN2ToolsetMainForm
  {
    /// <summary>
    /// Moves a control whose bounds lie on no screen back onto the primary one.
    /// </summary>
    public static void EnsureControlIsOnScreen( Control cControl )
    {
      foreach ( Screen cScreen in Screen.AllScreens )
        if ( cScreen.WorkingArea.IntersectsWith( cControl.Bounds ) )
          return;
      cControl.Location = Screen.PrimaryScreen.WorkingArea.Location;
    }
  }
}

namespace NWN2Toolset.NWN2.Data.Campaign
{
  public class NWN2Campaign
  {
    public FileInfo Repository { get; private set; }
  }

  public class NWN2CampaignManager
  {
    public static readonly NWN2CampaignManager Instance = new NWN2CampaignManager();

    /// <summary>
    /// No campaign is ever opened here.
    /// </summary>
    public NWN2Campaign ActiveCampaign
    {
      get { return null; }
    }
  }
}

namespace NWN2Toolset.NWN2.Data.Templates
{
}

namespace NWN2Toolset.NWN2.UI.Forms
{
}
