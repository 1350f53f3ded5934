/*
 * Checks the editor's opening layout, and that a second editor restores the window bounds and list
 * width the first one left at close.
 */
using System.Drawing;
using System.Windows.Forms;

using WorldMapEditorPlugin;
using Xunit;

namespace WorldMapEditorTests
{
  public class StartTests : EditorTest
  {
    [Fact]
    public void StartDocksListAndGridAndNextStartRestoresLayout()
    {
      Assert.Equal( "World Map Editor", m_cEditor.Text );
      Assert.Equal( DockStyle.Left, List.Parent.Dock );
      Assert.Equal( DockStyle.Right, Grid.Parent.Dock );
      Assert.Equal( new[] { "&File", "&View" }, new[] { m_cEditor.Menu.MenuItems[0].Text, m_cEditor.Menu.MenuItems[1].Text } );

      Rectangle cBounds = new Rectangle( 20, 30, 600, 400 );
      m_cEditor.Bounds = cBounds;
      // The list's parent is its docking zone, whose width is what the saved layout keeps.
      List.Parent.Width = 140;
      m_cEditor.Text = "World Map Editor - Sword Coast";
      m_cEditor.Close();

      // The test's Dispose disposes this replacement editor.
      m_cEditor = new WorldMapEditor();
      m_cEditor.Show();
      Assert.Equal( cBounds, m_cEditor.Bounds );
      Assert.Equal( 140, List.Parent.Width );
    }
  }
}
