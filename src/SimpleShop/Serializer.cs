/*
 * Saves and loads ItemsData as XML. Player data is stored under persistentDataPath, and the
 * built-in Resources asset "Shop_items_data" is the fallback when no saved file exists.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

namespace SimpleShop
{
	public static class Serializer
	{


		private static readonly string DataPath = Application.persistentDataPath + "/Shop items data.xml";


		private static XmlSerializer GetSerializer()
		{
			// Skin is registered as an extra type so derived items survive a round trip through
			// the List<ShopItem>.
			Type[] types = { typeof(ShopItem), typeof(Skin) };
			return new XmlSerializer(typeof(ItemsData), types);
		}

		public static void SaveShopData(ItemsData data)
		{
			var serializer = GetSerializer();
			// FileMode.Create replaces any existing file.
			FileStream stream = new FileStream(DataPath, FileMode.Create);
			serializer.Serialize(stream, data);
			stream.Close();
		}

		public static ItemsData LoadShopData()
		{
			var serializer = GetSerializer();
			ItemsData container = new ItemsData();
			// A saved file always wins, so later changes to the built-in asset do not reach a
			// player who already saved.
			if (File.Exists(DataPath))
			{
				FileStream stream = new FileStream(DataPath, FileMode.Open);
				container = (ItemsData)serializer.Deserialize(stream);
				stream.Close();
			}
			else
			{
				TextReader reader = new StringReader((Resources.Load("Shop_items_data") as TextAsset).text);
				container = (ItemsData)serializer.Deserialize(reader);
				reader.Dispose();
			}
			return container;
		}

		public static void GenerateDummyXml()
		{
			ItemsData data = new ItemsData();
			
			data.AddItem(new Skin
			{

			});

			SaveShopData(data);
		}
	}
}
