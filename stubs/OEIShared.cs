// Stand-in for the host toolset's shared library (OEIShared), which no registry serves: the members
// the editor calls. The host's resources are stood in for by the loose files of the working folder.
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

namespace OEIShared.IO
{
  public class BWResourceTypes
  {
    /// <summary>
    /// A resource type, named by its file extension.
    /// </summary>
    public class ResType
    {
      public ResType( string sExtension )
      {
        Extension = sExtension.ToLowerInvariant();
      }
      public string Extension { get; private set; }
    }

    public static ResType GetResourceType( string sExtension )
    {
      return new ResType( sExtension );
    }
  }

  public class ResourceManager
  {
    public static readonly ResourceManager Instance = new ResourceManager();

    /// <summary>
    /// True when the resource sName of that type lies in the working folder as sName.extension.
    /// </summary>
    public bool Exists( string sName, BWResourceTypes.ResType cType )
    {
      return File.Exists( sName + "." + cType.Extension );
    }
  }
}

namespace OEIShared.IO.ERF
{
}

namespace OEIShared.Utils
{
  public class CommonUtils
  {
    /// <summary>
    /// True only while a designer hosts the form.
    /// </summary>
    public static bool DesignMode
    {
      get { return LicenseManager.UsageMode == LicenseUsageMode.Designtime; }
    }
  }
}

namespace OEIShared.UI
{
  public class MousePanel : Panel
  {
    public bool ThrottleMouse { get; set; }
  }
}
