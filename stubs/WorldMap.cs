// Stand-in for the host toolset's world map classes, which no registry serves: a map with a name, a
// picture name and points, kept in a .wmp file of plain XML.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;

namespace NWN2Toolset.NWN2.Data.WorldMap
{
  [DataContract]
  public class NWN2WorldMap
  {
    public delegate void WorldMapChangedHandler( string sValue );
    public static event WorldMapChangedHandler WorldMapNameChanged;
    public static event WorldMapChangedHandler WorldMapBitmapChanged;

    [DataMember]
    private string m_sWorldMapName;
    [DataMember]
    private string m_sWorldMapImage;
    [DataMember]
    private NWN2WorldMapPointCollection m_cMapPoints = new NWN2WorldMapPointCollection();
    private string m_sWorldMapFileName = String.Empty;

    public string WorldMapName
    {
      get { return m_sWorldMapName; }
      set
      {
        m_sWorldMapName = value;
        if ( WorldMapNameChanged != null )
          WorldMapNameChanged( value );
      }
    }
    /// <summary>
    /// The name of the map's picture.
    /// </summary>
    public string WorldMapImage
    {
      get { return m_sWorldMapImage; }
      set
      {
        m_sWorldMapImage = value;
        if ( WorldMapBitmapChanged != null )
          WorldMapBitmapChanged( value );
      }
    }
    /// <summary>
    /// The file the map was last loaded from or saved to, String.Empty before that.
    /// </summary>
    public string WorldMapFileName
    {
      get { return m_sWorldMapFileName; }
    }
    /// <summary>
    /// Where the picture lies beside the map: in the map file's folder, or the working folder while
    /// the map has no file.
    /// </summary>
    public string WorldMapImageFileName
    {
      get
      {
        string sFolder = ( m_sWorldMapFileName == String.Empty ) ? Directory.GetCurrentDirectory() : Path.GetDirectoryName( Path.GetFullPath( m_sWorldMapFileName ) );
        return Path.Combine( sFolder, m_sWorldMapImage ?? String.Empty );
      }
    }
    public NWN2WorldMapPointCollection MapPoints
    {
      get { return m_cMapPoints; }
    }

    public void SaveToFile( string sFilename )
    {
      using ( FileStream cStream = File.Create( sFilename ) )
        new DataContractSerializer( typeof( NWN2WorldMap ) ).WriteObject( cStream, this );
      m_sWorldMapFileName = sFilename;
    }
    /// <summary>
    /// Fills this map from a file written by SaveToFile, without raising the change events.
    /// </summary>
    public void LoadFromFile( string sFilename )
    {
      NWN2WorldMap cMap;
      using ( FileStream cStream = File.OpenRead( sFilename ) )
        cMap = (NWN2WorldMap)new DataContractSerializer( typeof( NWN2WorldMap ) ).ReadObject( cStream );
      m_sWorldMapName = cMap.m_sWorldMapName;
      m_sWorldMapImage = cMap.m_sWorldMapImage;
      m_cMapPoints = cMap.m_cMapPoints;
      m_sWorldMapFileName = sFilename;
    }
  }

  [DataContract]
  public class NWN2WorldMapPoint
  {
    [DataMember]
    public string Name { get; set; }
    [DataMember]
    public Point Location { get; set; }
    public bool Selected { get; set; }
    /// <summary>
    /// The point's own icon; with none the editor draws a box.
    /// </summary>
    public Bitmap DisplayBitmap { get; set; }
  }

  public class NWN2WorldMapPointCollection : List<NWN2WorldMapPoint>
  {
  }
}
