/*
 * A Dictionary that XmlSerializer can read and write. Each entry is stored as an item element
 * holding a key element and a value element, and each of those is filled by an XmlSerializer for
 * TKey or TValue. WriteXml emits only the items, because the serializer writes the surrounding
 * dictionary element itself.
 */
using System;
using System.Collections.Generic;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Common
{
  [Serializable]
  [XmlRoot("dictionary")]
  public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
  {
    public XmlSchema GetSchema()
    {
      return null;
    }
    public void ReadXml(System.Xml.XmlReader reader)
    {
      XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
      XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

      bool wasEmpty = reader.IsEmptyElement;
      reader.Read();

      // A self-closing dictionary element has no end tag, so reading stops after the single Read.
      if (wasEmpty)
        return;
      else
      {
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
          reader.ReadStartElement("item");
          reader.ReadStartElement("key");
          TKey key = (TKey)keySerializer.Deserialize(reader);
          reader.ReadEndElement();
          reader.ReadStartElement("value");
          TValue value = (TValue)valueSerializer.Deserialize(reader);
          reader.ReadEndElement();
          // Add throws on a duplicate key, so repeated keys in the XML abort the read.
          this.Add(key, value);
          reader.ReadEndElement();
          // Skips whitespace so that the loop condition sees either the next item or the closing
          // dictionary tag.
          reader.MoveToContent();
        }
        reader.ReadEndElement();
      }
    }
    public void WriteXml(System.Xml.XmlWriter writer)
    {
      XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
      XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

      foreach (TKey key in this.Keys)
      {
        writer.WriteStartElement("item");
        writer.WriteStartElement("key");
        keySerializer.Serialize(writer, key);
        writer.WriteEndElement();
        writer.WriteStartElement("value");
        TValue value = this[key];
        valueSerializer.Serialize(writer, value);
        writer.WriteEndElement();
        writer.WriteEndElement();
      }
    }
  }
}
