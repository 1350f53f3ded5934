// Stand-in for the host toolset's image loader (OEIShared.UI.ImageLoader), which no registry serves:
// it decodes TGA and DDS pictures through the Pfim package into a Bitmap.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

using Pfim;

namespace OEIShared.UI.ImageLoader
{
  public class SpecialBitmapLoader
  {
    public static Bitmap LoadImageFromFile( string sFilename )
    {
      return ToBitmap( Pfim.Pfim.FromFile( sFilename ) );
    }
    public static Bitmap LoadImageFromStream( Stream cStream )
    {
      return ToBitmap( Pfim.Pfim.FromStream( cStream ) );
    }
    private static Bitmap ToBitmap( IImage cImage )
    {
      PixelFormat eFormat;
      if ( cImage.Format == Pfim.ImageFormat.Rgb24 )
        eFormat = PixelFormat.Format24bppRgb;
      else if ( cImage.Format == Pfim.ImageFormat.Rgba32 )
        eFormat = PixelFormat.Format32bppArgb;
      else
        throw new NotSupportedException( cImage.Format.ToString() );

      Bitmap cBitmap = new Bitmap( cImage.Width, cImage.Height, eFormat );
      BitmapData cData = cBitmap.LockBits( new Rectangle( 0, 0, cImage.Width, cImage.Height ), ImageLockMode.WriteOnly, eFormat );
      for ( int y = 0; y < cImage.Height; y++ )
        Marshal.Copy( cImage.Data, y * cImage.Stride, cData.Scan0 + y * cData.Stride, Math.Min( cImage.Stride, cData.Stride ) );
      cBitmap.UnlockBits( cData );

      // Mono draws a 24-bit bitmap black on a window, so the picture is handed on as a 32-bit copy.
      using ( cBitmap )
        return new Bitmap( cBitmap );
    }
  }
}
