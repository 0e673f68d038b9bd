/*
 * Keeps one record per shop item with the time it was last bought. AddPurchase changes the
 * instance held by ParseObjects, then rewrites the whole file at once with a backup.
 * LoadFromPersistentData reads that file when the game starts.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Survival.Save
{
    // Покупки в магазине (persistentDataPath/data/purchases.xml): по одной записи на товар, с временем последней покупки
    [Serializable]
    [XmlRoot("purchases")]
    public class SavePurchases
    {
        private const string SAVE_PATH = "data/purchases";

        [XmlElement("purchase")]
        public List<PurchaseTemplate> Items = new List<PurchaseTemplate>();

        public static void AddPurchase(ShopTemplate template)
        {
            SavePurchases save = ParseObjects.instance.PurchasesSave;
            // Records are matched by item name, so buying the same item again updates its time
            // instead of adding a second record.
            PurchaseTemplate purchase = save.Items.Find(x => x.name == template.name);
            if (purchase == null)
            {
                purchase = new PurchaseTemplate { name = template.name };
                save.Items.Add(purchase);
            }
            purchase.dateTime = MyNetworkTime.Instance.GetTimeUTC();
            LoadSaveHelper.SaveWithBackup("purchases", save, SAVE_PATH);
        }

        public static SavePurchases LoadFromPersistentData()
        {
            return SaveFile.Load<SavePurchases>("purchases", SAVE_PATH);
        }
    }
}
