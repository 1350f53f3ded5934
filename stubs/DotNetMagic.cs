// Stand-in for the Crownwood DotNetMagic docking library, which no registry serves: the members the
// editor calls. Each content is hosted in a zone docked on one side of the form, under its title and
// beside a splitter that resizes it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

using Crownwood.DotNetMagic.Common;

namespace Crownwood.DotNetMagic.Common
{
  public enum VisualStyle
  {
    IDE
  }
}

namespace Crownwood.DotNetMagic.Controls
{
}

namespace Crownwood.DotNetMagic.Docking
{
  public enum State
  {
    DockLeft,
    DockRight
  }

  public class Content
  {
    public Content( Control cControl, string sTitle )
    {
      Control = cControl;
      Title = sTitle;
    }
    public Control Control { get; private set; }
    public string Title { get; private set; }
    public bool CloseButton { get; set; }
  }

  public class ContentCollection : List<Content>
  {
    public Content Add( Control cControl, string sTitle )
    {
      Content cContent = new Content( cControl, sTitle );
      Add( cContent );
      return cContent;
    }
  }

  public class WindowContent
  {
    public WindowContent( Control cParentZone )
    {
      ParentZone = cParentZone;
    }
    public Control ParentZone { get; private set; }
  }

  public class DockingManager
  {
    private Control m_cContainer;
    private List<Control> m_cZones = new List<Control>();

    public DockingManager( Control cContainer, VisualStyle eStyle )
    {
      m_cContainer = cContainer;
      Contents = new ContentCollection();
    }
    public ContentCollection Contents { get; private set; }
    public bool StubsShowAll { get; set; }

    public WindowContent AddContentWithState( Content cContent, State eState )
    {
      DockStyle eDock = ( eState == State.DockLeft ) ? DockStyle.Left : DockStyle.Right;
      Panel cZone = new Panel();
      cZone.Dock = eDock;
      cContent.Control.Dock = DockStyle.Fill;
      cZone.Controls.Add( cContent.Control );
      Label cTitle = new Label();
      cTitle.Text = cContent.Title;
      cTitle.Dock = DockStyle.Top;
      cTitle.Height = 20;
      cTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      cZone.Controls.Add( cTitle );
      Splitter cSplitter = new Splitter();
      cSplitter.Dock = eDock;

      // Controls dock from the back of the z-order, so the zone and then its splitter go just
      // behind the form's first control, which fills what the others leave.
      m_cContainer.Controls.Add( cZone );
      m_cContainer.Controls.SetChildIndex( cZone, 1 );
      m_cContainer.Controls.Add( cSplitter );
      m_cContainer.Controls.SetChildIndex( cSplitter, 1 );
      m_cZones.Add( cZone );
      return new WindowContent( cZone );
    }
    public void HideAllContents()
    {
      foreach ( Control cZone in m_cZones )
        cZone.Visible = false;
    }
    public void ShowAllContents()
    {
      foreach ( Control cZone in m_cZones )
        cZone.Visible = true;
    }

    /// <summary>
    /// The layout is the width of each zone, in the order they were added.
    /// </summary>
    public byte[] SaveConfigToArray()
    {
      MemoryStream cStream = new MemoryStream();
      BinaryWriter cWriter = new BinaryWriter( cStream );
      foreach ( Control cZone in m_cZones )
        cWriter.Write( cZone.Width );
      return cStream.ToArray();
    }
    public void LoadConfigFromArray( byte[] aConfig )
    {
      for ( int i = 0; i < m_cZones.Count && ( i + 1 ) * 4 <= aConfig.Length; i++ )
        m_cZones[i].Width = BitConverter.ToInt32( aConfig, i * 4 );
    }
  }
}
