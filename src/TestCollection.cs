using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Represents the XML complex type with information about the test objects.
/// </summary>
[XmlTypeAttribute("test")]
public class TestCollection
{
  /// <summary>
  /// These flags are read from child elements with the same names. Any element that is missing
  /// leaves its flag false.
  /// </summary>
  public bool DAILY_REWARD;

  public bool ATTACKED_DINO;
  public bool ATTACKED_PLAYER;
  public bool ATTACKED_RESOURCE;
  public bool DURABILITY_ITEM;
  public bool PLAYER_STATS;

  #region methods

  /// <summary>
  /// Load file and create TestCollection.
  /// </summary>
  public static TestCollection LoadFromTextAsset(string path)
  {
    // The path is a Resources path without extension. The root element must be named test.
    TextAsset text = Resources.Load<TextAsset>(path);
    XmlSerializer serializer = new XmlSerializer(typeof(TestCollection), new XmlRootAttribute("test"));
    return serializer.Deserialize(new StringReader(text.text)) as TestCollection;
  }

  /// <summary>
  /// Returns a <see cref="System.String"/> that represents this instance.
  /// </summary>
  /// <returns>A <see cref="System.String"/> that represents this instance.</returns>
  public override string ToString()
  {
    // The text is fixed and contains no flag values.
    return "TestCollection: ";
  }

  #endregion
}
