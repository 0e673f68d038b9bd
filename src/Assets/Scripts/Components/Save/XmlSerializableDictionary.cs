/*
 * A dictionary that XmlSerializer can read and write because it implements IXmlSerializable. Each
 * pair becomes an item element holding a key element and then a value element. Each part is
 * written by a serializer for its type, cached in static fields. ReadXml expects exactly the
 * layout WriteXml writes, and it also consumes the wrapping element's end tag.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

// Словарь, который умеет XmlSerializer: <item><key>..</key><value>..</value></item>
[Serializable]
public class XmlSerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
{
    /// <summary>
    /// These are static, so each closed generic type builds its two serializers only once instead
    /// of on every read or write.
    /// </summary>
    private static readonly XmlSerializer keySerializer = new XmlSerializer(typeof(TKey), new XmlRootAttribute("key"));
    private static readonly XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue), new XmlRootAttribute("value"));

    public XmlSerializableDictionary()
    {
    }

    public XmlSerializableDictionary(IDictionary<TKey, TValue> dictionary) : base(dictionary)
    {
    }

    protected XmlSerializableDictionary(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }

    public XmlSerializableDictionary<TKey, TValue> Clone()
    {
        return new XmlSerializableDictionary<TKey, TValue>(this);
    }

    public XmlSchema GetSchema()
    {
        return null;
    }

    public void ReadXml(XmlReader reader)
    {
        // An empty wrapper element has no end tag, so once it is read there is nothing more to
        // consume.
        bool isEmpty = reader.IsEmptyElement;
        reader.Read();
        if (isEmpty)
        {
            return;
        }
        reader.MoveToContent();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.ReadStartElement("item");
            TKey key = (TKey)keySerializer.Deserialize(reader);
            TValue value = (TValue)valueSerializer.Deserialize(reader);
            reader.ReadEndElement();
            // The indexer is used instead of Add, so a duplicate key in the file keeps the last
            // value instead of throwing.
            this[key] = value;
            reader.MoveToContent();
        }
        reader.ReadEndElement();
    }

    public void WriteXml(XmlWriter writer)
    {
        XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
        // The empty namespace mapping keeps the serializers from adding xsi and xsd declarations
        // to every key and value.
        namespaces.Add(string.Empty, string.Empty);
        foreach (KeyValuePair<TKey, TValue> pair in this)
        {
            writer.WriteStartElement("item");
            keySerializer.Serialize(writer, pair.Key, namespaces);
            valueSerializer.Serialize(writer, pair.Value, namespaces);
            writer.WriteEndElement();
        }
    }
}
