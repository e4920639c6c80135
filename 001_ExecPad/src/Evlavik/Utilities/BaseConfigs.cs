using System;
using System.IO;

namespace Evlavik.Utilities
{
  /// <summary>
  /// Abstract base class, implements basic handling of loading and saving of a configuration file.
  /// </summary>
  public abstract class BaseConfigs : BaseModel
  {
    public abstract string GetFilename();
    public abstract void Load();
    public abstract void Save();
    private bool StoreInAppDir;
    private string DirectoryName;

    /// <summary>
    /// Constructor of base class, checks if configuration storage should be in program directory
    /// instead of the users roaming profile directory.
    /// </summary>
    public BaseConfigs(string name)
    {
      DirectoryName = name;

      /// <summary>
      /// Check to see if configuration is in the program directory or roaming user profile.
      /// </summary>
      var inappdir = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LocalData.txt");
      // Only the presence of LocalData.txt beside the executable matters; its content is never
      // read. The choice is fixed when the object is built, so adding or removing the file affects
      // only configs created afterwards.
      StoreInAppDir = File.Exists(inappdir);
    }

    /// <summary>
    /// Gets the storage location of the configuration file - either program folder or user profile folder.
    /// </summary>
    /// <returns></returns>
    public string GetStorePath()
    {
      if (StoreInAppDir)
      {
        return AppDomain.CurrentDomain.BaseDirectory;
      }

      /// <summary>
      /// User chose to use user profile directory - get path to this directory.
      /// </summary>
      var p = Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
      p = Path.Combine(p, DirectoryName);
      return p;
    }

    /// <summary>
    /// This method is called for all new applications (first run) - it ensures the application
    /// directory exists in the user profile directory so that writing of configurations will
    /// probably not cause any exceptions.
    /// </summary>
    public void EnsureAppDataDirectoryExists()
    {
      // The program folder already exists, so only the profile location may need creating.
      if (StoreInAppDir)
      {
        return;
      }
      var p = Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
      p = Path.Combine(p, DirectoryName);

      var di = new DirectoryInfo(p);
      if (di.Exists)
      {
        return;
      }

      // Create also makes any missing parent folders, so this works on a first run with nothing in
      // the profile yet.
      di.Create();
    }
  }
}
