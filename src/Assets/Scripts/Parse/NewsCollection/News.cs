using System.Xml.Serialization;
using UnityEngine;

// Новость (data/news): заголовок и текст - ключи NewsLocalization, картинка из Resources/news;
// прочитанная новость запоминается в PlayerPrefs
public class News
{
    [XmlAttribute("id")]
    public int Id;

    [XmlAttribute("name")]
    public string Name;

    [XmlAttribute("text")]
    public string Text;

    [XmlAttribute("icon")]
    public string Icon;

    [XmlIgnore]
    public bool IsNew
    {
        get { return !PlayerPrefsX.GetBool("NewsRead_" + Id, false); }
        set
        {
            PlayerPrefsX.SetBool("NewsRead_" + Id, !value);
            PlayerPrefs.Save();
        }
    }

    public Sprite GetIcon()
    {
        return MyLoad.sprite("news/" + Icon);
    }
}
