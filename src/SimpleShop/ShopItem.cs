/*
 * Base shop item; each public field is stored as an XML element.
 */
using System.Xml.Serialization;

namespace SimpleShop
{
	[XmlType()]
	public class ShopItem
	{
		[XmlElement()]
		public string Name;
		[XmlElement()]
		public int Price;
		[XmlElement()]
		public int RequiredLevel;
		[XmlElement()]
		public string Description;
		[XmlElement()]
		public bool Bought;
		[XmlElement()]
		public bool Equiped;
		[XmlElement()]
		public string SceneObjectPrefabName;

		[XmlIgnore()]
		public int Id { get { return Name.GetHashCode(); } }
	}
}
