/*
 * Static shop state. Items load lazily on first use, and each change to bought or equipped items
 * is saved immediately. Callers should pass items from this loaded list so that saved changes
 * include them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SimpleShop
{
	public static class ShopManager
	{
		private static ItemsData _shopItems;

		private static ItemsData ShopItems
		{
			get
			{
				if (_shopItems == null) _shopItems = Serializer.LoadShopData();
				return _shopItems;
			}
		}

		public static void BuyItem(ShopItem item)
		{
			if (item.Bought) return;
			// Charges the price only once, because Bought items return early.
			PlayerData.Money -= item.Price;
			item.Bought = true;
			Save();
		}

		public static void EquipItem(ShopItem item)
		{
			if (item.Equiped) return;

			item.Equiped = true;
			// Clears every other equipped flag, so after the save at most one item is equipped.
			foreach (var shopItem in ShopItems.Items)
			{
				if (shopItem != item && shopItem.Equiped) shopItem.Equiped = false;
			}
			Save();
		}

		private static void Save()
		{
			Serializer.SaveShopData(ShopItems);
		}

		public static ShopItem GetEquipedItem()
		{
			foreach (var shopItem in ShopItems.Items)
			{
				// Returns the first equipped item, or null if none is equipped.
				if (shopItem.Equiped) return shopItem;
			}
			return null;
		}

		public static ShopItem[] GetItemsByType<T>() where T : ShopItem
		{
			List<ShopItem> items = new List<ShopItem>();
			foreach (var shopItem in ShopItems.Items)
			{
				// Filters by runtime type and keeps file order.
				if (shopItem is T) items.Add(shopItem);
			}
			return items.ToArray();
		}
	}
}
