/*
 * Item subtype whose type alone separates skins from other items.
 */
using System.Xml.Serialization;
using UnityEngine;

namespace SimpleShop
{
	public class Skin : ShopItem
	{

	}
}
