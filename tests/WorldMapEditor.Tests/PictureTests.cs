/*
 * Checks the picture the editor shows under the points: a TGA from the working folder, and a DDS
 * found beside a saved map file when that map opens.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using Xunit;

namespace WorldMapEditorTests
{
  public class PictureTests : EditorTest
  {
    [Fact]
    public void PictureInTheResourcesShowsAtItsOwnSizeTopRowFirst()
    {
      NewMapWithPicture();
      Bitmap cImage = (Bitmap)Picture.Image;
      Assert.Equal( new Size( 200, 200 ), Picture.Size );
      // WriteTga stores the bottom row first with the top row red, so red at (0, 0) shows the rows
      // were turned upright.
      Assert.Equal( Color.Red.ToArgb(), cImage.GetPixel( 0, 0 ).ToArgb() );
      Assert.Equal( Color.Blue.ToArgb(), cImage.GetPixel( 199, 199 ).ToArgb() );
    }

    [Fact]
    public void PictureBesideTheMapFileShowsWhenTheMapOpensAndOneFoundNowhereLeavesTheLast()
    {
      NewMapWithPicture();
      Image cShown = Picture.Image;
      // No tiny file exists in the working folder yet, so the shown picture stays.
      Map.WorldMapImage = "tiny";
      Assert.Same( cShown, Picture.Image );

      string sFilename = Path.Combine( Directory.CreateDirectory( "maps" ).FullName, "coast.wmp" );
      Call( "SaveWorldMap", sFilename );
      File.Copy( Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "data", "tiny.dds" ), Path.Combine( m_sFolder, "maps", "tiny.dds" ) );
      Call( "CloseWorldMap" );
      Call( "LoadWorldMap", sFilename );
      Assert.Equal( new Size( 4, 4 ), Picture.Image.Size );
      Assert.Equal( Color.Lime.ToArgb(), ( (Bitmap)Picture.Image ).GetPixel( 3, 3 ).ToArgb() );
    }
  }
}
