/*
 * XML root holding every shop item; it is read and written by Serializer.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SimpleShop
{

    [System.Xml.Serialization.XmlRootAttribute()]

    public class ItemsData
    {
        [System.Xml.Serialization.XmlArrayAttribute()]
        public List<ShopItem> Items = new List<ShopItem>();

        public void AddItem(ShopItem item)
        {
            // Contains uses reference equality here, so an equal but separate object is still
            // added.
            if (Items.Contains(item)) return;
            Items.Add(item);
        }

        public ShopItem GetItemByHash(int hash)
        {
            // Looks items up by their Name-derived Id. If nothing matches, it logs and returns
            // null.
            var target = Items.FirstOrDefault(i => i.Id == hash);
            if (target == null) UnityEngine.Debug.Log(String.Format("Item with id {0} not found.", hash));
            return target;
        }
    }
}
