// Stand-in for the TD.SandBar toolbar library, which no registry serves: the members the editor
// calls, built on Windows Forms' own ToolStrip classes.
using System;
using System.Windows.Forms;

namespace TD.SandBar
{
  public class SandBarManager
  {
    public Form OwnerForm { get; set; }
  }

  public enum ToolBarOverflow
  {
    None
  }

  /// <summary>
  /// A strip along one edge of the form that grows to fit the toolbars it holds.
  /// </summary>
  public class ToolBarContainer : Panel
  {
    public ToolBarContainer()
    {
      AutoSize = true;
      AutoSizeMode = AutoSizeMode.GrowAndShrink;
    }
    public Guid Guid { get; set; }
    public SandBarManager Manager { get; set; }
  }

  public class ToolBar : ToolStrip
  {
    public Guid Guid { get; set; }
    public int DockLine { get; set; }
    public bool Closable { get; set; }
    public bool Tearable { get; set; }
    public ToolBarOverflow Overflow { get; set; }
  }

  public class StatusBar : StatusStrip
  {
    public Guid Guid { get; set; }
    public Form OwnerForm { get; set; }
  }

  public class ToolbarItemBase : ToolStripButton
  {
  }

  public class StatusBarItem : ToolbarItemBase
  {
    public bool Stretch { get; set; }
  }

  /// <summary>
  /// A toolbar button that raises Activate when it is clicked.
  /// </summary>
  public class ButtonItem : ToolbarItemBase
  {
    public event EventHandler Activate;

    protected override void OnClick( EventArgs e )
    {
      base.OnClick( e );
      if ( Activate != null )
        Activate( this, e );
    }
  }
}
