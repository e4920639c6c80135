using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Media;
using System.Xml.Linq;

namespace Evlavik.Utilities
{

  /// <summary>
  /// Reads settings saved by ConfigWriter. Load must be called before any getter, and Close makes
  /// every getter throw again.
  /// </summary>
  internal class ConfigReader
  {
    private XElement Root;

    /// <summary>
    /// Constructor - initializes data members.
    /// </summary>
    public ConfigReader()
    {
    }

    /// <summary>
    /// Loads the configuration file in XML format into memory.
    /// </summary>
    /// <param name="Filename"></param>
    public void Load(string Filename)
    {
      Root = XElement.Load(Filename);
    }

    /// <summary>
    /// Retrieves the version application of the configuration file.  This is a
    /// simple way to allow configurations to move from one version of an application
    /// to another.
    /// </summary>
    /// <returns>Version number of configuration file, or 0 for no version number.</returns>
    public int GetVersion()
    {
      try
      {
        // A missing attribute counts as version 0, and so does a value that is not a number. A
        // number outside the int range still throws.
        return int.Parse(Root.Attribute("Version")?.Value ?? "0", CultureInfo.InvariantCulture.NumberFormat);
      }
      catch (FormatException)
      {
        return 0;
      }
    }

    /// <summary>
    /// Checks that a group section exists in the XML configuaration file.  Root is
    /// the class element that is being configured, the group is a section of the XML
    /// file that is being loaded.
    /// </summary>
    /// <param name="Group"></param>
    /// <returns></returns>
    public bool IsGroupExists(string Group)
    {
      return Root.Element(Group) != null;
    }

    /// <summary>
    /// Checks to see whether a value of a group section of an XML configuration file
    /// exists or not.
    /// </summary>
    /// <param name="Group">Group section of the class.</param>
    /// <param name="Value">Value required.</param>
    /// <returns></returns>
    public bool IsValueExists(string Group, string Value)
    {
      return Root.Element(Group)?.Attribute(Value) != null;
    }


    /// <summary>
    /// Returns a boolean value 'Y' or 'N' for true or false in the XML configuration file
    /// group section given the key.
    /// </summary>
    /// <param name="Group">Group section of the XML configuration file.</param>
    /// <param name="Key">Key of the value required in the group.</param>
    /// <returns>The boolean value of the key.</returns>
    public bool GetBoolean(string Group, string Key, bool DefaultValue = false)
    {
      var val = Root.Element(Group)?.Attribute(Key)?.Value;
      if (val == null)
      {
        return DefaultValue;
      }
      // Only an exact "Y" reads as true, matching what ConfigWriter writes. "y", "yes" or any
      // other text reads as false.
      return String.Compare(Root.Element(Group).Attribute(Key).Value, "Y", System.StringComparison.InvariantCulture) == 0;
    }

    /// <summary>
    /// Returns an integer value from an XML configuration file group section given
    /// the Key.  If not found or cannot be converted to a valid integer then the
    /// default value is returned.
    /// </summary>
    /// <param name="Group">Group section in the XML configuration file.</param>
    /// <param name="Key">Key of the value required in the group section.</param>
    /// <returns>The integer value read from the configuration file, or the default value if it could not be found or converted.</returns>
    public int GetInt32(string Group, string Key, int DefaultValue = 0)
    {
      /// <summary>
      /// Read in the string and then convert into int, so this code is
      /// independant of .NET remoting and is integer size agnostic.
      /// </summary>
      var attr = Root.Element(Group)?.Attribute(Key);
      if (attr == null)
      {
        return DefaultValue;
      }
      try
      {
        // A number outside the int range raises an OverflowException rather than returning the
        // default.
        return int.Parse(attr.Value, CultureInfo.InvariantCulture.NumberFormat);
      }
      catch (FormatException)
      {
        return DefaultValue;
      }
    }

    /// <summary>
    /// Retrieves a colour stored as a 32 bit ARGB integer.
    /// </summary>
    /// <param name="Group">The XML group section that the colour is in.</param>
    /// <param name="Key">The XML key of the colour in the group section.</param>
    /// <returns>The WPF colour read.</returns>
    public Color GetDrawingColour(string Group, string Key)
    {
      // The group and key must exist, or this throws. On a little-endian machine byte 3 is the
      // high byte, so -15720400 (0xFF102030) gives A=FF, R=10, G=20, B=30.
      var val = BitConverter.GetBytes(int.Parse(Root.Element(Group).Attribute(Key).Value, CultureInfo.InvariantCulture.NumberFormat));
      return Color.FromArgb(val[3], val[2], val[1], val[0]);
    }

    /// <summary>
    /// Retrieves the XML stored colour as a WPF colour.
    /// </summary>
    /// <param name="Group">The group section of the XML file that the colour is stored in.</param>
    /// <param name="Key">The key of the stored colour in the group section of the XML file.</param>
    /// <returns>The WPF colour read from the file, or the default value if it is not stored.</returns>
    public Color GetColour(string Group, string Key, Color DefaultValue)
    {
      var val = Root.Element(Group)?.Attribute(Key)?.Value;
      if (val == null)
      {
        return DefaultValue;
      }
      // Accepts the "#AARRGGBB" text written by ConfigWriter.SetValue(string, Color). Text that is
      // not a colour throws.
      return (Color)System.Windows.Media.ColorConverter.ConvertFromString(val);
    }

    /// <summary>
    /// Returns a double precision value from an XML configuration file group section given
    /// the Key.  If not found then the default value is returned.
    /// </summary>
    /// <param name="Group">Group section in the XML configuration file.</param>
    /// <param name="Key">Key of the value required in the group section.</param>
    /// <returns>The double value read from the configuration file, or the default value if it could not be found.</returns>
    public double GetDouble(string Group, string Key, double DefaultValue = 0.0)
    {
      /// <summary>
      /// Read in the string and then convert into double, so this code is
      /// independant of .NET remoting.
      /// </summary>
      if (Root.Element(Group)?.Attribute(Key)?.Value == null)
      {
        return DefaultValue;
      }
      // Invariant format, so a value written on a machine using a decimal comma still parses here.
      return Convert.ToDouble(Root.Element(Group).Attribute(Key).Value, NumberFormatInfo.InvariantInfo);
    }

    /// <summary>
    /// Retrieves a string value from an XML configuration file given the group and key
    /// of the stored string value.
    /// </summary>
    /// <param name="Group">Group section of the XML configuration file that the required string is stored in.</param>
    /// <param name="Name">Key string of the required string value.</param>
    /// <returns>The string value read in from the XML configuration file.</returns>
    public string GetString(string Group, string Name)
    {
      var val = Root.Element(Group)?.Attribute(Name)?.Value;
      if (val == null)
      {
        return null;
      }
      // The literal text "null" is how ConfigWriter stores a null string, so a real "null" value
      // cannot be read back as text.
      if (string.CompareOrdinal(val, "null") == 0)
      {
        return null;
      }
      return val;
    }

    /// <summary>
    /// Retrieves a string value from an XML configuration file given the name
    /// of the element holding the stored string value.
    /// </summary>
    /// <param name="Name">Name of the element holding the required string value.</param>
    /// <returns>The string value read in from the XML configuration file.</returns>
    public string GetString(string Name)
    {
      // Reads the text content of a direct child element, not an attribute.
      var val = Root.Element(Name)?.Value;
      if (val == null)
      {
        return null;
      }
      if (string.CompareOrdinal(val, "null") == 0)
      {
        return null;
      }
      return val;
    }

    public DateTime GetDateTime(string Group, string Key)
    {
      var val = Root.Element(Group)?.Attribute(Key)?.Value;
      if (val == null)
      {
        // A missing value yields the current local time, not a fixed default.
        return DateTime.Now;
      }
      // The "o" round-trip format matches ConfigWriter.SetValue(string, DateTime). Any other text
      // throws.
      return DateTime.ParseExact(val, "o", DateTimeFormatInfo.InvariantInfo);
    }

    public List<string> GetStringList(string Group)
    {
      var list = new List<string>();

      var parent = Root.Element(Group);

      if (parent == null)
      {
        return list;
      }

      // Descendants covers nested elements at every depth in document order, not only direct
      // children.
      var items = from de in parent.Descendants() select de;

      // Sized up front so the list never regrows. The query runs twice, once to count and once to
      // read.
      list.Capacity = items.Count();

      foreach (var item in items)
      {
        list.Add(item.Value);
      }

      return list;
    }

    public List<T> GetList<T>(string Group, ReadListValues<T> callback)
    {
      var list = new List<T>();

      var parent = Root.Element(Group);

      if (parent == null)
      {
        return list;
      }

      var items = from de in parent.Descendants() select de;

      list.Capacity = items.Count();

      foreach (var item in items)
      {
        // The callback decides what to add, so an element may add nothing or several entries.
        callback(list, item);
      }

      return list;
    }

    public List<T> GetGroupList<T>(string Group, ReadListValues<T> callback)
    {
      var list = new List<T>();

      var parent = Root.Element(Group);

      if (parent == null)
      {
        return list;
      }

      // Takes every direct child of the root named Group, so repeated sections written by
      // SetGroupList are all read. The element check above only proves at least one exists.
      var items = from de in Root.Elements(Group) select de;

      list.Capacity = items.Count();

      foreach (var item in items)
      {
        callback(list, item);
      }

      return list;
    }

    public List<int> GetInt32List(string Group)
    {
      var list = new List<int>();
      var parent = Root.Element(Group);

      if (parent == null)
      {
        return list;
      }

      var items = from de in parent.Descendants() select de;

      list.Capacity = items.Count();

      foreach (var item in items)
      {
        // A non-numeric item throws, and the items already read are lost.
        list.Add(int.Parse(item.Value, NumberFormatInfo.InvariantInfo));
      }

      return list;
    }

    /// <summary>
    /// Closes the configuration file and unloads it from memory.
    /// </summary>
    public void Close()
    {
      Root = null;
    }

    public delegate void ReadListValues<T>(List<T> data, XElement element);
  }
}
