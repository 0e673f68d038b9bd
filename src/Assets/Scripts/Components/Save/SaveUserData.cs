/*
 * Reads the user's A/B test group from data/user_data. It falls back to group A when no file is
 * readable.
 */
using System;
using System.Xml.Serialization;

namespace Survival.Save
{
    // Данные пользователя: группа A/B-теста (data/user_data)
    [Serializable]
    [XmlRoot("user_data")]
    public class SaveUserData
    {
        private const string ROOT = "user_data";
        private const string PATH = "data/user_data";

        [XmlAttribute("ab_test")]
        public ABTestVersion Version = ABTestVersion.A;

        // суффикс файлов данных группы: пусто для A
        public string AbTest
        {
            // Example: group A gives an empty string, and any other group gives its enum name.
            get { return Version == ABTestVersion.A ? string.Empty : Version.ToString(); }
        }

        public static SaveUserData LoadFromPersistentData()
        {
            return SaveFile.Load<SaveUserData>(ROOT, PATH);
        }
    }
}
