/*
 * Drives the editor through its menu items, toolbar buttons, mouse handlers and reflected fields,
 * then checks the map, point list, property grid and title. Each test gets the fresh editor and
 * working folder that EditorTest sets up, and most start from NewMapWithPicture so clicks land on
 * a 200 by 200 picture. AddPoint switches to add mode, clicks once and switches back to select, so
 * later clicks select and drag instead of adding.
 */
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using NWN2Toolset.NWN2.Data.WorldMap;
using Xunit;

namespace WorldMapEditorTests
{
  public class MapTests : EditorTest
  {
    private string[] ListedNames()
    {
      return List.Items.Cast<ListViewItem>().Select( cItem => cItem.Text ).ToArray();
    }

    [Fact]
    public void NewShowsNewMapInTitleAndGrid()
    {
      Get<MenuItem>( "menuNew" ).PerformClick();
      Assert.Equal( "World Map Editor - New Map", m_cEditor.Text );
      Assert.Same( Map, Grid.SelectedObject );
    }

    [Fact]
    public void NameEditedInGridRetitlesAndPropertiesShowsTheMapAgain()
    {
      NewMapWithPicture();
      TypeDescriptor.GetProperties( Map )["WorldMapName"].SetValue( Map, "Sword Coast" );
      Assert.Equal( "World Map Editor - Sword Coast", m_cEditor.Text );

      AddPoint( 40, 50 );
      List.Items[0].Selected = true;
      Assert.NotSame( Map, Grid.SelectedObject );
      Get<MenuItem>( "menuProperties" ).PerformClick();
      Assert.Same( Map, Grid.SelectedObject );
    }

    [Fact]
    public void AddPlacesNumberedPointsWhereClicked()
    {
      NewMapWithPicture();
      AddPoint( 40, 50 );
      AddPoint( 120, 90 );
      Assert.Equal( new[] { "Point1", "Point2" }, Map.MapPoints.Select( cPoint => cPoint.Name ) );
      Assert.Equal( new Point( 120, 90 ), Map.MapPoints[1].Location );
      // The list shows the newest point first, the reverse of the map's own order.
      Assert.Equal( new[] { "Point2", "Point1" }, ListedNames() );
    }

    [Fact]
    public void DefaultNameIsTheLowestFreeNumber()
    {
      NewMapWithPicture();
      AddPoint( 10, 10 );
      NWN2WorldMapPoint cSecond = AddPoint( 20, 20 );
      AddPoint( 30, 30 );
      // Removing Point2 straight from the collection leaves Point1 and Point3, so the lowest free
      // number is 2.
      Map.MapPoints.Remove( cSecond );
      Assert.Equal( "Point2", AddPoint( 40, 40 ).Name );
    }

    [Fact]
    public void SelectClickSelectsAPointAndDragMovesIt()
    {
      NewMapWithPicture();
      NWN2WorldMapPoint cPoint = AddPoint( 40, 50 );
      // The pointer moves onto the point before the button goes down, as in a real click.
      Mouse( "MouseMove", 42, 52 );
      Mouse( "MouseDown", 42, 52 );
      Assert.True( cPoint.Selected );
      Assert.Same( cPoint, List.SelectedItems[0].Tag );
      Assert.Same( cPoint, Grid.SelectedObject );

      Mouse( "MouseMove", 52, 57 );
      Mouse( "MouseUp", 52, 57 );
      // The drag from (42, 52) to (52, 57) is 10 across and 5 down, so the point moves from (40,
      // 50) to (50, 55).
      Assert.Equal( new Point( 50, 55 ), cPoint.Location );

      // A press on empty map clears the selection, and the move that follows must not drag the
      // point.
      Mouse( "MouseDown", 150, 150 );
      Mouse( "MouseMove", 160, 160 );
      Assert.False( cPoint.Selected );
      Assert.Empty( List.SelectedItems );
      Assert.Equal( new Point( 50, 55 ), cPoint.Location );
    }

    [Fact]
    public void HitTestReachesFivePixelsOrHalfTheBitmap()
    {
      NewMapWithPicture();
      NWN2WorldMapPoint cBox = AddPoint( 50, 50 );
      NWN2WorldMapPoint cIcon = AddPoint( 150, 50 );
      cIcon.DisplayBitmap = new Bitmap( 15, 15 );

      // The box reaches 5 pixels each way: (55, 45) is 5 off on both axes and hits, while (56, 50)
      // is 6 off and misses. The 15 pixel icon reaches 15 / 2 = 7, so (157, 43) hits and (158, 50)
      // misses.
      Mouse( "MouseDown", 55, 45 );
      Assert.True( cBox.Selected );
      Mouse( "MouseDown", 56, 50 );
      Assert.False( cBox.Selected );
      Mouse( "MouseDown", 157, 43 );
      Assert.True( cIcon.Selected );
      Mouse( "MouseDown", 158, 50 );
      Assert.False( cIcon.Selected );
    }

    [Fact]
    public void ListSelectionGoesToTheGridTogetherAndEditsUpdateTheList()
    {
      NewMapWithPicture();
      NWN2WorldMapPoint cFirst = AddPoint( 40, 50 );
      NWN2WorldMapPoint cSecond = AddPoint( 80, 90 );
      foreach ( ListViewItem cItem in List.Items )
        cItem.Selected = true;
      Assert.Equal( 2, Grid.SelectedObjects.Length );
      Assert.True( cFirst.Selected && cSecond.Selected );

      cFirst.Name = "Waterdeep";
      // Setting Name directly goes around the grid, so its change event is raised by hand to
      // refresh the list.
      Raise( Grid, "PropertyValueChanged", new PropertyValueChangedEventArgs( null, "Point1" ) );
      Assert.Equal( new[] { "Waterdeep", "Point2" }, ListedNames() );
    }

    [Fact]
    public void SaveWritesTheMapFileCloseDropsTheMapAndOpenReadsItBack()
    {
      NewMapWithPicture();
      NWN2WorldMapPoint cPoint = AddPoint( 40, 50 );
      string sFilename = Path.Combine( m_sFolder, "coast.wmp" );
      Call( "SaveWorldMap", sFilename );
      Assert.Equal( sFilename, Map.WorldMapFileName );

      cPoint.Location = new Point( 70, 80 );
      cPoint.Selected = true;
      // Selected and the icon carry no DataMember, so only the new location is written and the
      // reopened point comes back unselected.
      Get<MenuItem>( "menuSave" ).PerformClick();
      Call( "CloseWorldMap" );
      Assert.Null( Map );
      Assert.False( Get<Panel>( "panelMap" ).Visible );
      Assert.Empty( List.Items );

      Call( "LoadWorldMap", sFilename );
      Assert.Equal( "World Map Editor - New Map", m_cEditor.Text );
      Assert.Equal( "map", Map.WorldMapImage );
      NWN2WorldMapPoint cLoaded = Assert.Single( Map.MapPoints );
      Assert.Equal( "Point1", cLoaded.Name );
      Assert.Equal( new Point( 70, 80 ), cLoaded.Location );
      Assert.False( cLoaded.Selected );
      Assert.Equal( new[] { "Point1" }, ListedNames() );
    }
  }
}
