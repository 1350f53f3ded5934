using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using NWN2Toolset.NWN2.Data.WorldMap;
using WorldMapEditorPlugin;
using Xunit;

// The editor is one window on one thread, and the tests change the working folder.
[assembly: CollectionBehavior( DisableTestParallelization = true )]

namespace WorldMapEditorTests
{
  /// <summary>
  /// Shows a fresh editor with a fresh working folder and drives it through its own handlers.
  /// </summary>
  public class EditorTest : IDisposable
  {
    protected WorldMapEditor m_cEditor = new WorldMapEditor();
    protected string m_sFolder = Path.Combine( Path.GetTempPath(), Guid.NewGuid().ToString() );

    public EditorTest()
    {
      Directory.CreateDirectory( m_sFolder );
      Directory.SetCurrentDirectory( m_sFolder );
      m_cEditor.Show();
    }
    public void Dispose()
    {
      m_cEditor.Dispose();
      Directory.SetCurrentDirectory( Path.GetTempPath() );
      Directory.Delete( m_sFolder, true );
    }
    protected T Get<T>( string sField )
    {
      return (T)typeof( WorldMapEditor ).GetField( sField, BindingFlags.NonPublic | BindingFlags.Instance ).GetValue( m_cEditor );
    }
    protected void Call( string sMethod, params object[] aArgs )
    {
      typeof( WorldMapEditor ).GetMethod( sMethod, BindingFlags.NonPublic | BindingFlags.Instance ).Invoke( m_cEditor, aArgs );
    }
    protected NWN2WorldMap Map
    {
      get { return Get<NWN2WorldMap>( "m_cWorldMap" ); }
    }
    protected ListView List
    {
      get { return Get<ListView>( "treeList" ); }
    }
    protected PropertyGrid Grid
    {
      get { return Get<PropertyGrid>( "propertyGrid" ); }
    }
    protected PictureBox Picture
    {
      get { return Get<PictureBox>( "pictureBox" ); }
    }

    /// <summary>
    /// Raises a control's event through its On method, as Windows Forms does.
    /// </summary>
    protected static void Raise( Control cControl, string sEvent, EventArgs e )
    {
      cControl.GetType().GetMethod( "On" + sEvent, BindingFlags.NonPublic | BindingFlags.Instance, null, new Type[] { e.GetType() }, null ).Invoke( cControl, new object[] { e } );
    }
    protected void Mouse( string sEvent, int x, int y )
    {
      Raise( Picture, sEvent, new MouseEventArgs( MouseButtons.Left, 1, x, y, 0 ) );
    }

    /// <summary>
    /// Writes a 24-bit TGA, bottom row first as TGA stores it: its top row red, the rest blue.
    /// </summary>
    protected void WriteTga( string sFilename, int nWidth, int nHeight )
    {
      byte[] aFile = new byte[18 + nWidth * nHeight * 3];
      aFile[2] = 2;
      aFile[12] = (byte)nWidth;
      aFile[14] = (byte)nHeight;
      aFile[16] = 24;
      for ( int i = 18; i < aFile.Length; i += 3 )
        aFile[i + ( ( i < aFile.Length - nWidth * 3 ) ? 0 : 2 )] = 255;
      File.WriteAllBytes( sFilename, aFile );
    }

    /// <summary>
    /// File > New, with a 200 by 200 picture from the working folder shown.
    /// </summary>
    protected void NewMapWithPicture()
    {
      Get<MenuItem>( "menuNew" ).PerformClick();
      WriteTga( "map.tga", 200, 200 );
      Map.WorldMapImage = "map";
    }
    protected NWN2WorldMapPoint AddPoint( int x, int y )
    {
      Get<TD.SandBar.ButtonItem>( "buttonAdd" ).PerformClick();
      Mouse( "MouseDown", x, y );
      Mouse( "MouseUp", x, y );
      Get<TD.SandBar.ButtonItem>( "buttonSelect" ).PerformClick();
      return Map.MapPoints[Map.MapPoints.Count - 1];
    }
  }
}
