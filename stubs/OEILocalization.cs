// Stand-in for the host toolset's localization library (OEILocalization), which no registry serves.
using System;
using System.ComponentModel;

namespace OEILocalization
{
  public class RMManager
  {
    /// <summary>
    /// The string sKey from the resources of cType.
    /// </summary>
    public static string GetString( Type cType, string sKey )
    {
      return new ComponentResourceManager( cType ).GetString( sKey );
    }
  }
}
