/*
 * Edits a world map in a Windows Forms window: the map image fills a picture box, each map point
 * is drawn over it, and the user can add, select, drag and delete points, with a docked list of
 * points on one side and a property grid on the other. The open map, m_cWorldMap, is the shared
 * state: menu handlers create, load, save or close it, ShowWorldMap copies its title, image and
 * points into the controls, and the mouse handlers move its points. Selection lives in the list's
 * selected items, in each point's Selected flag and in m_cSelectedPoints, and
 * treeList_SelectedIndexChanged brings the last two into line with the list. Static change events
 * of the map type update the title and image; they are subscribed in the constructor and removed
 * in Dispose. Window bounds and docking layout are read in Load and written in Closing.
 */
using System;
using System.IO;
using System.Drawing;
using System.Text;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.ComponentModel;

using NWN2Toolset;
using NWN2Toolset.NWN2.UI.Forms;
using NWN2Toolset.NWN2.Data.Templates;
using NWN2Toolset.NWN2.Data.WorldMap;

using Crownwood.DotNetMagic.Common;
using Crownwood.DotNetMagic.Docking;
using Crownwood.DotNetMagic.Controls;

using OEIShared.IO;
using OEIShared.IO.ERF;
using OEIShared.Utils;
using OEIShared.UI;
using OEIShared.UI.ImageLoader;

using OEILocalization;

namespace WorldMapEditorPlugin
{
  /// <summary>
  /// The form is hosted by the toolset and can also run on its own through Main.
  /// </summary>
  public class WorldMapEditor : System.Windows.Forms.Form
  {
    private TD.SandBar.SandBarManager sandBarManager1;
    private TD.SandBar.ToolBarContainer leftSandBarDock;
    private TD.SandBar.ToolBarContainer rightSandBarDock;
    private TD.SandBar.ToolBarContainer bottomSandBarDock;
    private TD.SandBar.ToolBarContainer topSandBarDock;
    private TD.SandBar.StatusBar statusBar1;
    private TD.SandBar.StatusBarItem statusBarItem1;
    private TD.SandBar.ToolBar toolBar1;
    private System.Windows.Forms.Panel panelMap;
    private System.Windows.Forms.PropertyGrid propertyGrid;
    private System.Windows.Forms.ListView treeList;
    private System.Windows.Forms.MainMenu mainMenu;
    private System.Windows.Forms.MenuItem menuItem1;
    private System.Windows.Forms.MenuItem menuNew;
    private System.Windows.Forms.MenuItem menuOpen;
    private System.Windows.Forms.MenuItem menuClose;
    private System.Windows.Forms.MenuItem menuExit;
    private OEIShared.UI.MousePanel mousePanel;
    private TD.SandBar.ButtonItem buttonAdd;
    private TD.SandBar.ButtonItem buttonSelect;
    private DockingManager m_cDockingManager;
    private WindowContent m_cLeftDock;
    private WindowContent m_cRightDock;

    /// <summary>
    /// Null while no map is open; ShowWorldMap only reveals panelMap when it is set, and
    /// CloseWorldMap sets it back to null.
    /// </summary>
    private NWN2WorldMap m_cWorldMap = null;
    /// <summary>
    /// Chosen by the two toolbar buttons; pictureBox_MouseDown adds a point in MouseAdd mode and
    /// otherwise selects points and starts a drag.
    /// </summary>
    private MouseMapMode m_cMouseMode = MouseMapMode.MouseSelect;
    private System.Windows.Forms.MenuItem menuSave;
    private System.Windows.Forms.MenuItem menuItem3;
    private System.Windows.Forms.MenuItem menuItem4;
    private System.Windows.Forms.MenuItem menuSaveAs;
    private System.Windows.Forms.MenuItem menuItem2;
    private System.Windows.Forms.MenuItem menuProperties;
    private System.Windows.Forms.PictureBox pictureBox;
    private System.ComponentModel.IContainer components;

    /// <summary>
    /// Points that a drag moves; rebuilt from the list's selected items in
    /// treeList_SelectedIndexChanged.
    /// </summary>
    private NWN2WorldMapPointCollection m_cSelectedPoints = new NWN2WorldMapPointCollection();
    /// <summary>
    /// Last mouse position in picture box coordinates, used to turn each move into a delta.
    /// </summary>
    private Point LastMousePosition = new Point( 0, 0 );
    /// <summary>
    /// True from a MouseDown in select mode until the next MouseUp.
    /// </summary>
    private bool MouseDrag = false;
    private void WorldMapEditor_Load( object sender, EventArgs e )
    {
      // In the designer no docking manager is built and no preferences are read.
      if( CommonUtils.DesignMode )
        return;
      m_cDockingManager = new DockingManager( this, VisualStyle.IDE );
      m_cDockingManager.StubsShowAll = true;

      Content cGridContent = m_cDockingManager.Contents.Add( propertyGrid, RMManager.GetString( this.GetType(), "ES_WorldMapEditor_WorldMapEditor_Load_cGridContent" ) );
      Content cListContent = m_cDockingManager.Contents.Add( treeList, RMManager.GetString( this.GetType(), "ES_WorldMapEditor_WorldMapEditor_Load_cListContent" ) );

      cGridContent.CloseButton = false;
      cListContent.CloseButton = false;

      // The grid docks on the right at 250 pixels and the point list on the left at 100 pixels;
      // these widths apply only until a stored layout is loaded below.
      m_cRightDock = m_cDockingManager.AddContentWithState( cGridContent, State.DockRight );
      m_cRightDock.ParentZone.Width = 250;
      m_cLeftDock = m_cDockingManager.AddContentWithState( cListContent, State.DockLeft );
      m_cLeftDock.ParentZone.Width = 100;

      m_cDockingManager.HideAllContents();
      m_cDockingManager.ShowAllContents();      

      // The window bounds and the docking layout are stored under keys built from Name, which
      // stays the same when the title shows a map.
      // These keys must match the ones written in WorldMapEditor_Closing.
      if ( NWN2ToolsetPreferences.Instance.Windows.ContainsGenericWindowPref(Name) )
        Bounds = (Rectangle)NWN2ToolsetPreferences.Instance.Windows.GetGenericWindowPref( Name );

      // The layout key is Name followed by the docking manager's ToString text.
      if ( NWN2ToolsetPreferences.Instance.Windows.ContainsGenericWindowPref( Name + m_cDockingManager.ToString() ) )
        m_cDockingManager.LoadConfigFromArray( NWN2ToolsetPreferences.Instance.Windows.GetGenericWindowPref( Name + m_cDockingManager.ToString() ) as byte[] );

      NWN2ToolsetMainForm.EnsureControlIsOnScreen(this);
    }
    /// <summary>
    /// Callers pick the path, either the map's own WorldMapFileName or one chosen in a save dialog.
    /// </summary>
    private void SaveWorldMap( string sFilename )
    {
      m_cWorldMap.SaveToFile( sFilename );
    }
    private void LoadWorldMap( string sFilename )
    {
      // A fresh map object replaces the current one before its file is read, so ShowWorldMap sees
      // only the loaded data.
      m_cWorldMap = new NWN2WorldMap();
      m_cWorldMap.LoadFromFile( sFilename );

      ShowWorldMap();
    }
    /// <summary>
    /// Sets the title from the map name, loads the image when an image name is present, rebuilds
    /// the point list and puts the whole map in the property grid.
    /// </summary>
    private void ShowWorldMap()
    {
      if( m_cWorldMap != null )
      {
        if( m_cWorldMap.WorldMapName != null )
          Text = string.Format( RMManager.GetString( this.GetType(), "ES_WorldMapEditor_ShowWorldMap_this_Text" ), m_cWorldMap.WorldMapName );
        if( m_cWorldMap.WorldMapImage != null )
          HandleWorldMapBitmapChange( m_cWorldMap.WorldMapImage );

        UpdateTreeView();

        panelMap.Visible = true;
        if( m_cWorldMap != null )
          propertyGrid.SelectedObject = m_cWorldMap;
      }
    }
    private void CloseWorldMap()
    {
      // Selected flags are cleared before the map reference is dropped, so none of its points
      // stays marked as selected.
      panelMap.Visible = false;
      treeList.Clear();
      propertyGrid.SelectedObject = null;

      if( m_cWorldMap != null )
        foreach( NWN2WorldMapPoint cPoint in m_cWorldMap.MapPoints )
          cPoint.Selected = false;
      m_cSelectedPoints.Clear();

      m_cWorldMap = null;
    }
    /// <summary>
    /// Hit-tests a click against every point and selects the list item of each point hit; the
    /// list's SelectedIndexChanged then sets the Selected flags and m_cSelectedPoints. A point with
    /// a bitmap is hit inside a box of its size centred on Location: a 20 by 10 bitmap at (100,50)
    /// covers x 90 to 110 and y 45 to 55. A point without a bitmap is hit within 5 pixels of
    /// Location. Overlapping points are all selected, and points already in m_cSelectedPoints are
    /// skipped.
    /// </summary>
    private void SelectMapPoints( int x, int y )
    {
      if( m_cWorldMap != null )
      {
        foreach ( NWN2WorldMapPoint cPoint in m_cWorldMap.MapPoints )
        {
          bool bSelected = false;
          if ( cPoint.DisplayBitmap != null )
          {
            if ( x >= cPoint.Location.X - cPoint.DisplayBitmap.Width / 2 )
              if ( x <= cPoint.Location.X + cPoint.DisplayBitmap.Width / 2 )
                if ( y >= cPoint.Location.Y - cPoint.DisplayBitmap.Height / 2 )
                  if ( y <= cPoint.Location.Y + cPoint.DisplayBitmap.Height / 2 )
                    if ( !m_cSelectedPoints.Contains( cPoint ) )
                     bSelected = true;
          }
          else
          {
            if( x >= cPoint.Location.X - 5 )
              if ( x <= cPoint.Location.X + 5 )
                if ( y >= cPoint.Location.Y - 5 )
                  if ( y <= cPoint.Location.Y + 5 )
                    if( !m_cSelectedPoints.Contains( cPoint ) )
                      bSelected = true;
          }
          if ( bSelected == true )
          {
            ListViewItem cItem = GetTreeItemByTag( cPoint );
            if ( cItem != null )
              cItem.Selected = true;
          }
        }
      }
    }
    /// <summary>
    /// Adds a point only when a map with an image name is open; the point sits at the click
    /// position in image pixels and gets the first free default name.
    /// </summary>
    private void AddMapPoint( Point cPoint )
    {
        if ( ( m_cWorldMap != null ) && ( m_cWorldMap.WorldMapImage != null ) )
        {
        NWN2WorldMapPoint cMapPoint = new NWN2WorldMapPoint();
        cMapPoint.Location = cPoint;
        cMapPoint.Name = GetDefaultMapPointName();

        m_cWorldMap.MapPoints.Add( cMapPoint );

        treeList.BeginUpdate();
        ListViewItem cItem = new ListViewItem( cMapPoint.Name );
        cItem.Tag = cMapPoint;
        treeList.Items.Add( cItem );
        // The new item is put into the list's sort order at once, without a full rebuild.
        treeList.Sort();
        treeList.EndUpdate();

        pictureBox.Refresh();
      }
    }
    /// <summary>
    /// Returns the first name Point1, Point2 and so on that no point uses, compared
    /// case-sensitively; if Point1 and Point3 exist the result is Point2.
    /// </summary>
    private string GetDefaultMapPointName()
    {
      for ( int nTries = 1; nTries < Int32.MaxValue; nTries++ )
      {
        string sDefName = "Point" + nTries.ToString();

        bool bFound = false;
        foreach ( NWN2WorldMapPoint cPoint in m_cWorldMap.MapPoints )
          if ( cPoint.Name == sDefName )
            bFound = true;

        if ( bFound == false )
          return sDefName;
      }
      return null;
    }
    /// <summary>
    /// Receives the image name from ShowWorldMap or from the static bitmap change event. It first
    /// asks the resource manager for the base name as TGA, then as DDS. Failing both, it looks for
    /// loose files next to WorldMapImageFileName: for a name ending in north.tga it tries north.tga
    /// and north.dds, and when both exist the DDS replaces the TGA.
    /// </summary>
    private void HandleWorldMapBitmapChange( string sFilename )
    {
      ResourceManager rm = ResourceManager.Instance;
      BWResourceTypes.ResType tgaType = BWResourceTypes.GetResourceType("TGA");
      BWResourceTypes.ResType DDSType = BWResourceTypes.GetResourceType("DDS");
      string sBaseName = Path.GetFileNameWithoutExtension(sFilename);
      Bitmap bitmap = null;

      // Try to load the image through the resource manager first
      // and figure out the extension (tga, dds)
      if (rm.Exists( sBaseName, tgaType))
      {            
          bitmap = SpecialBitmapLoader.LoadImageFromFile(sBaseName + ".tga");
      }
      else if (rm.Exists(sBaseName, DDSType))
      {
          bitmap = SpecialBitmapLoader.LoadImageFromFile(sBaseName + ".dds");
      }
      else
      {
          // Neither was an exact match, try a StreamReader to open the loose file
          string fullName = m_cWorldMap.WorldMapImageFileName;
          string tga = Path.ChangeExtension(fullName, ".tga");
          string dds = Path.ChangeExtension(fullName, ".dds");

          if (File.Exists(tga))
          {
              using ( StreamReader sr = new StreamReader(tga) )
                bitmap = SpecialBitmapLoader.LoadImageFromStream(sr.BaseStream);
          }
          if ( File.Exists( dds ) )
          {
              if ( bitmap != null )
                bitmap.Dispose();
              using ( StreamReader sr = new StreamReader(dds) )
                bitmap = SpecialBitmapLoader.LoadImageFromStream(sr.BaseStream);
          }
      }

      // When nothing could be loaded the previous image stays on screen; otherwise the old image
      // is disposed only after the new one is in place.
      if (bitmap != null)
      {
              Image cOldImage = pictureBox.Image;
              pictureBox.Image = bitmap;
              if ( cOldImage != null )
                cOldImage.Dispose();
      }
      // AutoSize makes the picture box exactly as large as the image, so mouse coordinates are
      // image pixels.
      pictureBox.SizeMode = PictureBoxSizeMode.AutoSize;
    }
    /// <summary>
    /// Handler for the static name change event; it sets the title with the same format key family
    /// as ShowWorldMap.
    /// </summary>
    private void HandleWorldMapNameChange( string sName )
    {
      Text = string.Format( RMManager.GetString( this.GetType(), "ES_WorldMapEditor_HandleWorldMapNameChange_this_Text" ), sName );
    }
    /// <summary>
    /// Rebuilds the whole list from the map's points, each item tagged with its point, then sorts
    /// it by name.
    /// </summary>
    private void UpdateTreeView()
    {
      treeList.Clear();
      treeList.BeginUpdate();
      foreach ( NWN2WorldMapPoint cPoint in m_cWorldMap.MapPoints )
      {
        ListViewItem cItem = new ListViewItem( cPoint.Name );
        cItem.Tag = cPoint;
        treeList.Items.Add( cItem );
      }
      treeList.Sort();
      treeList.EndUpdate();
    }
    /// <summary>
    /// Matches by reference, so only the very point object tagged on an item is found; returns null
    /// when none matches.
    /// </summary>
    private ListViewItem GetTreeItemByTag( object cObject )
    {
      foreach ( ListViewItem cItem in treeList.Items )
        if ( cItem.Tag == cObject )
          return cItem;

      return null;
    }
    private void menuNew_Click( object sender, EventArgs e )
    {
      // The new map has no file name set by this handler, so Save falls through to Save As; points
      // can be added only once an image name is set through the grid.
      m_cWorldMap = new NWN2WorldMap();
      m_cWorldMap.WorldMapName = "New Map";
      ShowWorldMap();
    }
    private void menuOpen_Click( object sender, EventArgs e )
    {
      OpenFileDialog dlg = new OpenFileDialog();
      dlg.Filter = "World Map File (*.wmp)|*.wmp";

      if ( dlg.ShowDialog() == DialogResult.OK )
        LoadWorldMap( dlg.FileName );
    }
    private void menuClose_Click( object sender, EventArgs e )
    {
      // Yes saves and then closes, No closes without saving, Cancel keeps the map open.
      DialogResult result = MessageBox.Show( RMManager.GetString( this.GetType(), "ES_WorldMapEditor_menuClose_Click_cResult" ),
        RMManager.GetString( this.GetType(), "ES_Generic_Caption" ), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning );
      if ( result == DialogResult.Yes )
      {
        if ( m_cWorldMap != null )
        {
          string sFilename = m_cWorldMap.WorldMapFileName;
          if ( sFilename == String.Empty )
          {
            // The Save As branch returns before CloseWorldMap, so the map stays open after it.
            menuSaveAs_Click( sender, e );
            return;
          }
          else
            SaveWorldMap( sFilename );
        }
      }
      else if ( result == DialogResult.Cancel )
        return;

      CloseWorldMap();
    }
    private void menuExit_Click( object sender, EventArgs e )
    {
      Close();
    }
    private void menuSave_Click( object sender, EventArgs e )
    {
      if ( m_cWorldMap != null )
      {
        string sFilename = m_cWorldMap.WorldMapFileName;
        // A map without a file name goes through Save As, so the user picks a path.
        if( sFilename == String.Empty )
          menuSaveAs_Click( sender, e );
        else
          SaveWorldMap( sFilename );
      }
    }
    private void menuSaveAs_Click( object sender, EventArgs e )
    {
      SaveFileDialog cSaveFile = new SaveFileDialog();
      if ( m_cWorldMap == null )
        return;

      cSaveFile.Filter = "World Map File (*.wmp)|*.wmp";

      NWN2Toolset.NWN2.Data.Campaign.NWN2Campaign cCampaign = NWN2Toolset.NWN2.Data.Campaign.NWN2CampaignManager.Instance.ActiveCampaign;
      // The dialog starts in the active campaign's folder, or in the Campaigns folder under the
      // user's documents when no campaign is active.
      cSaveFile.InitialDirectory = cCampaign != null ? cCampaign.Repository.DirectoryName : Path.Combine( System.Environment.GetFolderPath( System.Environment.SpecialFolder.Personal ), "Neverwinter Nights 2\\Campaigns" );      
            
      if ( cSaveFile.ShowDialog() == DialogResult.OK )
        SaveWorldMap( cSaveFile.FileName );
    }
    private void menuProperties_Click( object sender, EventArgs e )
    {
      if( m_cWorldMap != null )
        propertyGrid.SelectedObject = m_cWorldMap;
    }
    private void buttonAdd_Activate( object sender, EventArgs e )
    {
      // The two buttons act as a pair: turning one on turns the other off.
      buttonSelect.Checked = false;
      buttonAdd.Checked = true;
      m_cMouseMode = MouseMapMode.MouseAdd;
    }
    private void buttonSelect_Activate( object sender, EventArgs e )
    {
      buttonSelect.Checked = true;
      buttonAdd.Checked = false;
      m_cMouseMode = MouseMapMode.MouseSelect;
    }
    /// <summary>
    /// Rebuilds selection from the list: every point's flag is cleared, then each selected item's
    /// point is flagged, added to m_cSelectedPoints and shown in the grid together with the others.
    /// </summary>
    private void treeList_SelectedIndexChanged( object sender, EventArgs e )
    {
      foreach ( NWN2WorldMapPoint cPoint in m_cWorldMap.MapPoints )
        cPoint.Selected = false;
      m_cSelectedPoints.Clear();

      object[] aObjects = new object[treeList.SelectedItems.Count];
      int nCount = 0;
      foreach ( ListViewItem cItem in treeList.SelectedItems )
      {
        aObjects[nCount] = cItem.Tag;
        m_cSelectedPoints.Add( cItem.Tag as NWN2WorldMapPoint );
        ( cItem.Tag as NWN2WorldMapPoint ).Selected = true;
        nCount++;
      }
      propertyGrid.SelectedObjects = aObjects;
      pictureBox.Refresh();
    }
    /// <summary>
    /// A property edit may change a point's name or location, so the list is rebuilt and the map
    /// repainted.
    /// </summary>
    private void propertyGrid_PropertyValueChanged( object s, PropertyValueChangedEventArgs e )
    {
      UpdateTreeView();
      pictureBox.Refresh();
    }
    private void pictureBox_MouseDown( object sender, MouseEventArgs e )
    {
      if ( m_cMouseMode == MouseMapMode.MouseAdd )
        AddMapPoint( new Point( e.X, e.Y ) );
      else
      {
        // Clearing the list selection and every flag first makes a click replace, not extend, the
        // previous selection.
        treeList.SelectedItems.Clear();
        foreach ( NWN2WorldMapPoint cPoint in m_cWorldMap.MapPoints )
          cPoint.Selected = false;
        propertyGrid.SelectedObjects = null;

        SelectMapPoints( e.X, e.Y );
        
        // A drag starts even when the click hits nothing; it then moves no point because
        // m_cSelectedPoints is empty.
        MouseDrag = true;
      }
    }
    /// <summary>
    /// A point with a bitmap is drawn centred on Location with a yellow outline when selected and a
    /// black one otherwise. A point without a bitmap is drawn as a 10 pixel square, yellow when
    /// selected and beige otherwise, around an 8 pixel black square.
    /// </summary>
    private void pictureBox_Paint( object sender, PaintEventArgs e )
    {
      foreach ( NWN2WorldMapPoint cPoint in m_cWorldMap.MapPoints )
      {
        if ( cPoint.DisplayBitmap != null )
        {
          e.Graphics.DrawImage( cPoint.DisplayBitmap, cPoint.Location.X - cPoint.DisplayBitmap.Width / 2, cPoint.Location.Y - cPoint.DisplayBitmap.Height / 2, cPoint.DisplayBitmap.Width, cPoint.DisplayBitmap.Height );
          if ( cPoint.Selected )
            e.Graphics.DrawRectangle( Pens.Yellow, cPoint.Location.X - cPoint.DisplayBitmap.Width / 2, cPoint.Location.Y - cPoint.DisplayBitmap.Height / 2, cPoint.DisplayBitmap.Width, cPoint.DisplayBitmap.Height );
          else
            e.Graphics.DrawRectangle( Pens.Black, cPoint.Location.X - cPoint.DisplayBitmap.Width / 2, cPoint.Location.Y - cPoint.DisplayBitmap.Height / 2, cPoint.DisplayBitmap.Width, cPoint.DisplayBitmap.Height );
        }
        else
        {
          if( cPoint.Selected )
            e.Graphics.DrawRectangle( Pens.Yellow, cPoint.Location.X - 5, cPoint.Location.Y - 5, 10, 10 );
          else
            e.Graphics.DrawRectangle( Pens.Beige, cPoint.Location.X - 5, cPoint.Location.Y - 5, 10, 10 );
          e.Graphics.DrawRectangle( Pens.Black, cPoint.Location.X - 4, cPoint.Location.Y - 4, 8, 8 );
        }
      }
    }
    private void pictureBox_MouseMove( object sender, MouseEventArgs e )
    {
      if ( MouseDrag == true )
      {
        // Each move shifts every selected point by the change since the last event: from (100,100)
        // to (103,98) every selected point moves by (3,-2).
        int x = e.X - LastMousePosition.X;
        int y = e.Y - LastMousePosition.Y;
        foreach ( NWN2WorldMapPoint cPoint in m_cSelectedPoints )
        {
          cPoint.Location = new Point( cPoint.Location.X + x, cPoint.Location.Y + y );
        }
        // The grid is refreshed so it shows the new locations of the points being dragged.
        propertyGrid.Refresh();
        pictureBox.Refresh();
      }
      // LastMousePosition is refreshed on every move, even when no drag is active, so at the next
      // MouseDown it already holds the press position and the first drag step is the movement
      // since then, not since the last drag ended.
      LastMousePosition = new Point( e.X, e.Y );
    }
    private void pictureBox_MouseUp( object sender, MouseEventArgs e )
    {
      MouseDrag = false;
    }
    private void treeList_KeyUp( object sender, KeyEventArgs e )
    {
      if ( e.KeyCode == Keys.Delete )
      {
        // Deletion asks first; Cancel leaves the points untouched.
        if ( MessageBox.Show( RMManager.GetString( this.GetType(), "ES_WorldMapEditor_treeList_KeyUp_MessageBox" ),
          RMManager.GetString( this.GetType(), "ES_Generic_Caption" ), MessageBoxButtons.OKCancel, MessageBoxIcon.Warning ) == DialogResult.Cancel )
          return;

        int nCount = 0;
        // Items are collected into an array and removed only after the loop, so the selected
        // collection is not changed while it is being enumerated.
        ListViewItem[] aItems = new ListViewItem[treeList.SelectedItems.Count];
        foreach ( ListViewItem cItem in treeList.SelectedItems )
        {
          aItems[nCount] = cItem;
          m_cSelectedPoints.Remove( cItem.Tag as NWN2WorldMapPoint );
          // Each point leaves both m_cSelectedPoints and the map, so a later drag cannot move a
          // deleted point.
          m_cWorldMap.MapPoints.Remove( cItem.Tag as NWN2WorldMapPoint );
          nCount++;
        }
        for ( int i = 0; i < nCount; i++ )
          treeList.Items.Remove( aItems[i] );
        // Handled stops the Delete key from being processed further by the list.
        e.Handled = true;
      }
    }
    private void WorldMapEditor_Closing( object sender, CancelEventArgs e )
    {
      if ( m_cWorldMap != null )
      {
        // Asked only while a map is open: Yes saves, No closes without saving, Cancel keeps the
        // window open.
        DialogResult result = MessageBox.Show( RMManager.GetString( this.GetType(), "ES_WorldMapEditor_WorldMapEditor_Closing_cResult" ),
          RMManager.GetString( this.GetType(), "ES_Generic_Caption" ), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning );
        if ( result == DialogResult.Yes )
        {
          string sFilename = m_cWorldMap.WorldMapFileName;
          if ( sFilename == String.Empty )
          {
            // This branch returns at once, so the window preferences below are not written on this
            // path.
            menuSaveAs_Click( sender, e );
            return;
          }
          else
            SaveWorldMap( sFilename );
        }
        else if ( result == DialogResult.Cancel )
          e.Cancel = true;
      }
      // Written under the same keys that WorldMapEditor_Load reads.
      NWN2ToolsetPreferences.Instance.Windows.SetGenericWindowPref( Name, Bounds );
      NWN2ToolsetPreferences.Instance.Windows.SetGenericWindowPref( Name + m_cDockingManager.ToString(), m_cDockingManager.SaveConfigToArray() );
    }
    #region CTor / Dtor
    /// <summary>
    /// Constructor
    /// </summary>
    public WorldMapEditor( )
    {
      InitializeComponent();
      // The map panel stays hidden until ShowWorldMap has a map to show.
      panelMap.Visible = false;

      //
      // Register event handler for editor changes
      //
      NWN2WorldMap.WorldMapNameChanged +=new NWN2WorldMap.WorldMapChangedHandler( HandleWorldMapNameChange );
      // The events are static, so they reach every open editor and must be removed in Dispose.
      NWN2WorldMap.WorldMapBitmapChanged +=new NWN2WorldMap.WorldMapChangedHandler( HandleWorldMapBitmapChange );
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      //
      // Unregister event handler for editor changes
      //
      NWN2WorldMap.WorldMapNameChanged -= new NWN2WorldMap.WorldMapChangedHandler( HandleWorldMapNameChange );
      // A new delegate for the same method and instance compares equal, so this removes the
      // handler added in the constructor.
      NWN2WorldMap.WorldMapBitmapChanged -= new NWN2WorldMap.WorldMapChangedHandler( HandleWorldMapBitmapChange );

      if( disposing )
      {
        if( components != null )
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }
    #endregion  // CTor / Dtor

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WorldMapEditor));
      this.sandBarManager1 = new TD.SandBar.SandBarManager();
      this.leftSandBarDock = new TD.SandBar.ToolBarContainer();
      this.rightSandBarDock = new TD.SandBar.ToolBarContainer();
      this.bottomSandBarDock = new TD.SandBar.ToolBarContainer();
      this.topSandBarDock = new TD.SandBar.ToolBarContainer();
      this.toolBar1 = new TD.SandBar.ToolBar();
      this.buttonAdd = new TD.SandBar.ButtonItem();
      this.buttonSelect = new TD.SandBar.ButtonItem();
      this.statusBar1 = new TD.SandBar.StatusBar();
      this.statusBarItem1 = new TD.SandBar.StatusBarItem();
      this.panelMap = new System.Windows.Forms.Panel();
      this.pictureBox = new System.Windows.Forms.PictureBox();
      this.propertyGrid = new System.Windows.Forms.PropertyGrid();
      this.mousePanel = new OEIShared.UI.MousePanel();
      this.treeList = new System.Windows.Forms.ListView();
      this.mainMenu = new System.Windows.Forms.MainMenu(this.components);
      this.menuItem1 = new System.Windows.Forms.MenuItem();
      this.menuNew = new System.Windows.Forms.MenuItem();
      this.menuOpen = new System.Windows.Forms.MenuItem();
      this.menuItem3 = new System.Windows.Forms.MenuItem();
      this.menuSave = new System.Windows.Forms.MenuItem();
      this.menuSaveAs = new System.Windows.Forms.MenuItem();
      this.menuItem4 = new System.Windows.Forms.MenuItem();
      this.menuClose = new System.Windows.Forms.MenuItem();
      this.menuExit = new System.Windows.Forms.MenuItem();
      this.menuItem2 = new System.Windows.Forms.MenuItem();
      this.menuProperties = new System.Windows.Forms.MenuItem();
      this.topSandBarDock.SuspendLayout();
      this.panelMap.SuspendLayout();
      ( (System.ComponentModel.ISupportInitialize)( this.pictureBox ) ).BeginInit();
      this.SuspendLayout();
      // 
      // sandBarManager1
      // 
      this.sandBarManager1.OwnerForm = this;
      // 
      // leftSandBarDock
      // 
      resources.ApplyResources(this.leftSandBarDock, "leftSandBarDock");
      this.leftSandBarDock.Guid = new System.Guid("18f5f916-f061-4e68-ab0b-baecd612b9a0");
      this.leftSandBarDock.Manager = this.sandBarManager1;
      this.leftSandBarDock.Name = "leftSandBarDock";
      // 
      // rightSandBarDock
      // 
      resources.ApplyResources(this.rightSandBarDock, "rightSandBarDock");
      this.rightSandBarDock.Guid = new System.Guid("d8bab55d-7079-404e-a038-4d4c4221b861");
      this.rightSandBarDock.Manager = this.sandBarManager1;
      this.rightSandBarDock.Name = "rightSandBarDock";
      // 
      // bottomSandBarDock
      // 
      resources.ApplyResources(this.bottomSandBarDock, "bottomSandBarDock");
      this.bottomSandBarDock.Guid = new System.Guid("ce28e2b8-001f-4ae6-81fc-b8b037f3aa3c");
      this.bottomSandBarDock.Manager = this.sandBarManager1;
      this.bottomSandBarDock.Name = "bottomSandBarDock";
      // 
      // topSandBarDock
      // 
      this.topSandBarDock.Controls.Add(this.toolBar1);
      resources.ApplyResources(this.topSandBarDock, "topSandBarDock");
      this.topSandBarDock.Guid = new System.Guid("13d95b14-4160-49d8-9c7e-1031cbbbb5fd");
      this.topSandBarDock.Manager = this.sandBarManager1;
      this.topSandBarDock.Name = "topSandBarDock";
      // 
      // toolBar1
      // 
      this.toolBar1.Closable = false;
      this.toolBar1.DockLine = 1;
      this.toolBar1.Guid = new System.Guid("ed5f1c15-77b8-486e-a2b8-ccdf21b69aab");
      this.toolBar1.Items.AddRange(new TD.SandBar.ToolbarItemBase[] {
            this.buttonAdd,
            this.buttonSelect});
      resources.ApplyResources(this.toolBar1, "toolBar1");
      this.toolBar1.Name = "toolBar1";
      this.toolBar1.Overflow = TD.SandBar.ToolBarOverflow.None;
      this.toolBar1.Stretch = true;
      this.toolBar1.Tearable = false;
      // 
      // buttonAdd
      // 
      resources.ApplyResources(this.buttonAdd, "buttonAdd");
      this.buttonAdd.Activate += new System.EventHandler(this.buttonAdd_Activate);
      // 
      // buttonSelect
      // 
      this.buttonSelect.Checked = true;
      resources.ApplyResources(this.buttonSelect, "buttonSelect");
      this.buttonSelect.Activate += new System.EventHandler(this.buttonSelect_Activate);
      // 
      // statusBar1
      // 
      resources.ApplyResources(this.statusBar1, "statusBar1");
      this.statusBar1.Guid = new System.Guid("fa4a95b4-3fd4-4d46-99fc-fe0ccccd84b5");
      this.statusBar1.Items.AddRange(new TD.SandBar.ToolbarItemBase[] {
            this.statusBarItem1});
      this.statusBar1.Name = "statusBar1";
      this.statusBar1.OwnerForm = this;
      this.statusBarItem1.Stretch = true;
      // 
      // panelMap
      // 
      resources.ApplyResources(this.panelMap, "panelMap");
      this.panelMap.BackColor = System.Drawing.Color.Black;
      this.panelMap.Controls.Add(this.pictureBox);
      this.panelMap.Controls.Add(this.propertyGrid);
      this.panelMap.Controls.Add(this.mousePanel);
      this.panelMap.Name = "panelMap";
      // 
      // pictureBox
      // 
      resources.ApplyResources(this.pictureBox, "pictureBox");
      this.pictureBox.Name = "pictureBox";
      this.pictureBox.TabStop = false;
      this.pictureBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBox_MouseDown);
      this.pictureBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBox_MouseMove);
      this.pictureBox.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBox_Paint);
      this.pictureBox.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBox_MouseUp);
      // 
      // propertyGrid
      // 
      this.propertyGrid.CommandsBackColor = System.Drawing.Color.Black;
      this.propertyGrid.LineColor = System.Drawing.SystemColors.ScrollBar;
      resources.ApplyResources(this.propertyGrid, "propertyGrid");
      this.propertyGrid.Name = "propertyGrid";
      this.propertyGrid.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.propertyGrid_PropertyValueChanged);
      // 
      // mousePanel
      // 
      this.mousePanel.BackColor = System.Drawing.Color.Black;
      resources.ApplyResources(this.mousePanel, "mousePanel");
      this.mousePanel.Name = "mousePanel";
      this.mousePanel.ThrottleMouse = false;
      // 
      // treeList
      // 
      resources.ApplyResources(this.treeList, "treeList");
      this.treeList.Name = "treeList";
      this.treeList.Sorting = System.Windows.Forms.SortOrder.Descending;
      this.treeList.UseCompatibleStateImageBehavior = false;
      this.treeList.View = System.Windows.Forms.View.List;
      this.treeList.SelectedIndexChanged += new System.EventHandler(this.treeList_SelectedIndexChanged);
      this.treeList.KeyUp += new System.Windows.Forms.KeyEventHandler(this.treeList_KeyUp);
      // 
      // mainMenu
      // 
      this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem1,
            this.menuItem2});
      // 
      // menuItem1
      // 
      this.menuItem1.Index = 0;
      this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuNew,
            this.menuOpen,
            this.menuItem3,
            this.menuSave,
            this.menuSaveAs,
            this.menuItem4,
            this.menuClose,
            this.menuExit});
      resources.ApplyResources(this.menuItem1, "menuItem1");
      // 
      // menuNew
      // 
      this.menuNew.Index = 0;
      resources.ApplyResources(this.menuNew, "menuNew");
      this.menuNew.Click += new System.EventHandler(this.menuNew_Click);
      // 
      // menuOpen
      // 
      this.menuOpen.Index = 1;
      resources.ApplyResources(this.menuOpen, "menuOpen");
      this.menuOpen.Click += new System.EventHandler(this.menuOpen_Click);
      // 
      // menuItem3
      // 
      this.menuItem3.Index = 2;
      resources.ApplyResources(this.menuItem3, "menuItem3");
      // 
      // menuSave
      // 
      this.menuSave.Index = 3;
      resources.ApplyResources(this.menuSave, "menuSave");
      this.menuSave.Click += new System.EventHandler(this.menuSave_Click);
      // 
      // menuSaveAs
      // 
      this.menuSaveAs.Index = 4;
      resources.ApplyResources(this.menuSaveAs, "menuSaveAs");
      this.menuSaveAs.Click += new System.EventHandler(this.menuSaveAs_Click);
      // 
      // menuItem4
      // 
      this.menuItem4.Index = 5;
      resources.ApplyResources(this.menuItem4, "menuItem4");
      // 
      // menuClose
      // 
      this.menuClose.Index = 6;
      resources.ApplyResources(this.menuClose, "menuClose");
      this.menuClose.Click += new System.EventHandler(this.menuClose_Click);
      // 
      // menuExit
      // 
      this.menuExit.Index = 7;
      resources.ApplyResources(this.menuExit, "menuExit");
      this.menuExit.Click += new System.EventHandler(this.menuExit_Click);
      // 
      // menuItem2
      // 
      this.menuItem2.Index = 1;
      this.menuItem2.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuProperties});
      resources.ApplyResources(this.menuItem2, "menuItem2");
      // 
      // menuProperties
      // 
      this.menuProperties.Index = 0;
      resources.ApplyResources(this.menuProperties, "menuProperties");
      this.menuProperties.Click += new System.EventHandler(this.menuProperties_Click);
      // 
      // $this
      // 
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.panelMap);
      this.Controls.Add(this.leftSandBarDock);
      this.Controls.Add(this.rightSandBarDock);
      this.Controls.Add(this.bottomSandBarDock);
      this.Controls.Add(this.topSandBarDock);
      this.Controls.Add(this.statusBar1);
      this.Menu = this.mainMenu;
      this.Name = "WorldMapEditor";
      this.Closing += new System.ComponentModel.CancelEventHandler(this.WorldMapEditor_Closing);
      this.Load += new System.EventHandler(this.WorldMapEditor_Load);
      this.topSandBarDock.ResumeLayout(false);
      this.panelMap.ResumeLayout(false);
      ( (System.ComponentModel.ISupportInitialize)( this.pictureBox ) ).EndInit();
      this.ResumeLayout(false);

    }
    #endregion

    /// <summary>
    /// The main entry point for the application.
    /// </summary>
    [STAThread]
    static void Main()
    {
      // Runs the editor as its own application with its own message loop.
      Application.Run( new WorldMapEditor() );
    }
  }
}
