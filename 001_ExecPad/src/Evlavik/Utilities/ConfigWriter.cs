using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Media;
using System.Xml;

namespace Evlavik.Utilities
{
  /// <summary>
  /// Class for writing out configurations in a simple XML format (UTF-8) encoding.
  /// </summary>
  internal class ConfigWriter
  {
    /// <summary>
    /// The root "Configs" element stays open from the constructor until Close writes its end tag.
    /// </summary>
    private XmlWriter Writer;

    /// <summary>
    /// Creates a new instance of the configuration writer class, for the configuration filename
    /// and document version specified.  This currently creates or overwrites the file with the
    /// filename given.
    /// </summary>
    /// <param name="Filename">Filename for configuration file.</param>
    /// <param name="Version">Version number of the configuration file.</param>
    public ConfigWriter(string Filename, int Version)
    {
      var settings = new XmlWriterSettings
      {
        Indent = true,
        IndentChars = "\t"
      };
      // An existing file of this name is overwritten.
      Writer = XmlWriter.Create(Filename, settings);

      /// <summary>
      /// Write out the header element of the configuration file, in all current
      /// implementations this has the value "Configs".
      /// </summary>
      Writer.WriteStartElement("Configs");

      /// <summary>
      /// Write out the application version number, this is used to determine
      /// the configuration class how to handle copying configurations from
      /// one application version to another.
      /// </summary>
      Writer.WriteAttributeString("Version", Version.ToString(NumberFormatInfo.InvariantInfo));
    }

    /// <summary>
    /// Closes the configuration file after writing it out (with the same name as was opened
    /// at the beginning).
    /// </summary>
    public void Close()
    {
      Writer.WriteEndElement();

      if (Writer != null)
      {
        Writer.Close();
      }
    }

    /// <summary>
    /// Marks the beginning of a group section in the configuration file, this is a simple
    /// way of grouping related configurations and values together, for example grouping
    /// together all colour settings.  Only beginning group can exist inside an application
    /// instance.
    /// </summary>
    /// <param name="Name">The name of the group section.</param>
    public void BeginGroup(string Name)
    {
      // Every BeginGroup needs a matching EndGroup before Close, or the elements end up nested
      // wrongly.
      Writer.WriteStartElement(Name);
    }

    public void EndGroup()
    {
      Writer.WriteEndElement();
    }

    /// <summary>
    /// Associates a set of key-value and optional attribute values with a specific element name.
    /// </summary>
    /// <param name="key"></param>
    /// <param name="Value"></param>
    /// <param name="AttribKey"></param>
    /// <param name="AttribValue"></param>
    public void SetValues(string key, string Value, string AttribKey, string AttribValue)
    {
      Writer.WriteStartElement(key);
      // The attribute has to be written before the text content, or XmlWriter throws.
      Writer.WriteAttributeString(AttribKey, AttribValue);
      Writer.WriteString(Value);
      Writer.WriteEndElement();
    }

    /// <summary>
    /// Writes out an integer value, given the key string and the integer to
    /// write. The integer is stored as a string to prevent compatibility
    /// problems with different size computer systems.
    /// </summary>
    /// <param name="Key">The name of the key of the value to write, also used to read it.</param>
    /// <param name="Value">The value of the integer to be written.</param>
    public void SetValue(string Key, int Value)
    {
      // The SetValue overloads write attributes on the element currently open. Call them right
      // after BeginGroup and before any child element or text, or XmlWriter throws.
      Writer.WriteAttributeString(Key, Value.ToString(NumberFormatInfo.InvariantInfo));
    }

    /// <summary>
    /// Writes out a string value given the key and the string to
    /// write.
    /// </summary>
    /// <param name="Key">The key used to write the data.</param>
    /// <param name="Value">The String data to be written in the group and key given if not null.  Writes null if the string reference is a null reference.</param>
    public void SetValue(string Key, string Value)
    {
      // Null is stored as the text "null", which ConfigReader.GetString turns back into null.
      Writer.WriteAttributeString(Key, Value ?? "null");
    }

    /// <summary>
    /// Writes out a boolean value with the given key.
    /// </summary>
    /// <param name="Key"></param>
    /// <param name="Value"></param>
    public void SetValue(string Key, bool Value)
    {
      Writer.WriteAttributeString(Key, Value ? "Y" : "N");
    }

    public void SetValue(string Key, DateTime Value)
    {
      // The "o" format keeps the DateTime kind and full precision, and ConfigReader.GetDateTime
      // parses it exactly.
      Writer.WriteAttributeString(Key, Value.ToString("o"));
    }

    public void SetValue(string Key, double Value)
    {
      Writer.WriteAttributeString(Key, Value.ToString(NumberFormatInfo.InvariantInfo));
    }

    /// <summary>
    /// Writes out a WPF colour as its string representation.
    /// </summary>
    /// <param name="Key"></param>
    /// <param name="Colour"></param>
    public void SetValue(string Key, Color Colour)
    {
      Writer.WriteAttributeString(Key, Colour.ToString(NumberFormatInfo.InvariantInfo));
    }

    public void SetStringList(string Group, string ItemName, IList<string> Data)
    {
      Writer.WriteStartElement(Group);

      foreach (var item in Data)
      {
        // One ItemName element per entry, read back in order by ConfigReader.GetStringList.
        Writer.WriteElementString(ItemName, item);
      }

      Writer.WriteEndElement();
    }

    public void SetInt32List(string Group, string ItemName, IList<int> Data)
    {
      Writer.WriteStartElement(Group);

      foreach (var item in Data)
      {
        Writer.WriteElementString(ItemName, item.ToString(NumberFormatInfo.InvariantInfo));
      }

      Writer.WriteEndElement();
    }

    public delegate void WriteListValues<T>(XmlWriter writer, T item);

    public void SetList<T>(string Group, IList<T> data, WriteListValues<T> callback)
    {
      Writer.WriteStartElement(Group);

      foreach (var item in data)
      {
        // The callback writes inside the Group element and must leave the writer at the same
        // depth.
        callback(Writer, item);
      }

      Writer.WriteEndElement();
    }

    public void SetGroupList<T>(string Group, IList<T> data, WriteListValues<T> callback)
    {
      foreach (var item in data)
      {
        // Each item gets its own Group element at the current level, which
        // ConfigReader.GetGroupList reads back when written at the root.
        Writer.WriteStartElement(Group);
        callback(Writer, item);
        Writer.WriteEndElement();
      }
    }
  }
}
