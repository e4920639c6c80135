using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media.Imaging;
using IconUtilties;
using Size = System.Drawing.Size;

namespace Evlavik.Utilities
{
  internal class ImageUtils
  {
    //https://stackoverflow.com/questions/627658/how-to-get-large-size-icons-from-exe-file-of-other-application-in-c-sharp
    public static Bitmap LoadImage(string filename, Size size)
    {
      Bitmap result;

      // The extension match is case-sensitive, so ".ICO" files go through the bitmap path. Icon
      // picks the stored image closest to the requested size.
      if (Path.GetExtension(filename) == ".ico")
      {
        using (var ico = new Icon(filename, size))
        {
          result = ico.ToBitmap();
        }
      }
      else
      {
        using (var srcbitmap = new Bitmap(filename))
        {
          // The source bitmap holds its file open while alive, so a resized copy is kept and the
          // source disposed.
          result = ResizeBitmap(srcbitmap, size.Width, size.Height);
        }
      }

      return result;
    }

    public static Bitmap ResizeBitmap(Bitmap src, int width, int height)
    {
      var dest = new Bitmap(width, height, PixelFormat.Format32bppArgb);
      using (var gr = Graphics.FromImage(dest))
      {
        // Stretches to the exact size without keeping the aspect ratio. The caller owns the new
        // bitmap, and src is not disposed.
        gr.DrawImage(src, 0, 0, width, height);
      }
      return dest;
    }

    /// <summary>
    /// Converts a System.Drawing.Bitmap to an WPF Bitmap source.
    /// </summary>
    /// <param name="bitmap"></param>
    /// <returns></returns>
    public static BitmapSource ToWpfBitmap(Bitmap bitmap)
    {
      using (var stream = new MemoryStream())
      {
        // PNG keeps the alpha channel of the 32-bit bitmap.
        bitmap.Save(stream, ImageFormat.Png);
        stream.Position = 0;
        var result = new BitmapImage();

        result.BeginInit();
        // According to MSDN, "The default OnDemand cache option retains access to the stream until the image is needed."
        // Force the bitmap to load right now so we can dispose the stream.
        result.CacheOption = BitmapCacheOption.OnLoad;
        result.StreamSource = stream;
        result.EndInit();
        // Frozen so the image can be used from other threads.
        result.Freeze();
        // This method takes ownership of the bitmap argument, so callers must not use it
        // afterwards.
        bitmap.Dispose();
        return result;
      }
    }

    public static BitmapSource GetResImage(string Filename)
    {
      var bmp = new BitmapImage();
      bmp.BeginInit();
      bmp.UriSource = new System.Uri($@"pack://application:,,,/ExecPad;component/Res/{Filename}");
      bmp.EndInit();
      return bmp;
    }

    public static BitmapSource GetIcoImageFromExe(string Filename, int SizeIndex)
    {
      // Environment variables in the path such as %SystemRoot% are expanded first.
      using (var icon = ShellIcon.GetFileIcon(Environment.ExpandEnvironmentVariables(Filename), SizeIndex))
      {
        return ToWpfBitmap(icon.ToBitmap());
      }
    }

    public static BitmapSource GetIcoImageFromRes(string path, int cx, int cy)
    {
      var fullpath = $@"pack://application:,,,/ExecPad;component/{path}";
      var streaminfo = Application.GetResourceStream(new System.Uri(fullpath));

      using (var stream = streaminfo.Stream)
      {
        using (var ico = new Icon(stream, new Size(cx, cy)))
        {
          return ToWpfBitmap(ico.ToBitmap());
        }
      }
    }

  }
}
