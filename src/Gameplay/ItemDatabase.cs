/*
 * Loads the item catalog from an XML text asset in Resources when the first instance wakes; that
 * instance becomes the global Instance and is kept across scene loads in play mode. Each child
 * element of the root becomes an Item with required id, charges and target attributes, optional
 * flags and numbers, and nested effect elements. A number format error is logged and the partly
 * filled item is still added, then its icon is looked up by IconID in the SpriteDatabase sprites.
 * After all nodes, Loaded is set and OnItemDatabaseLoaded is raised so listeners can read Items.
 */
using System;
using System.Collections.Generic;
using Gameplay;
using UnityEngine;
using System.Xml;

/// <summary>
/// Event: OnItemDatabaseLoaded.
/// Represents a game event for when the ItemDatabase has been loaded.
/// </summary>
public class OnItemDatabaseLoaded : GameEvent
{}

namespace Gameplay
{
	[ExecuteInEditMode]
    public class ItemDatabase : UnityEngine.MonoBehaviour
    {
        public bool Loaded { get; private set; }

        public static ItemDatabase Instance { get; private set; }

        public Sprite[] typeSprites;

        private void Awake()
        {
            // Only the first instance initializes; later ones do nothing and Instance keeps
            // pointing at the first.
            if (Instance == null)
            {
                Instance = this;

                // The class also runs in edit mode, and DontDestroyOnLoad only applies while
                // playing.
                if (Application.isPlaying) {
                    DontDestroyOnLoad(this);
                }

                init();
            } else if (Instance != this)
            {
            }
        }

        private void init()
        {
            Items = new List<Item>();
            // The SpriteDatabase singleton is called before parsing, ahead of the icon lookups
            // below that read its Sprites.
            Singleton<SpriteDatabase>.Instance.Call();
            LoadFromXML();
        }

        #region XML
        public List<Item> Items;

        private void LoadFromXML()
        {
            // Clearing first makes a second load replace the list instead of appending to it.
            Items.Clear();

            XmlDocument xmlDoc = new XmlDocument();
            TextAsset txtAsset = Resources.Load("ItemDatabase", typeof(TextAsset)) as TextAsset;
            if (txtAsset == null)
            {
                Debug.LogError("No ItemDatabase in Resources/ folder !");
            }
            xmlDoc.LoadXml(txtAsset.text);
            XmlNodeList nodes = xmlDoc.DocumentElement.ChildNodes;
            foreach (XmlNode node in nodes)
            {
                Item item = new Item();

                try
                {
                    // Comment nodes are skipped without adding an item.
                    if (node.NodeType == XmlNodeType.Comment)
                        continue;

                    item.ID = Int32.Parse(node.Attributes.GetNamedItem("id").Value);
                    item.Charges = Int32.Parse(node.Attributes.GetNamedItem("charges").Value);
                    item.Target = (ETarget) (Int32.Parse(node.Attributes.GetNamedItem("target").Value));
                    // Descriptions are keys built from the id; id 12 gives $ITEM_12_DESC$ and
                    // $ITEM_12_EFFECTDESC$.
                    item.Description = "$ITEM_" + item.ID + "_DESC$";
                    item.EffectDescription = "$ITEM_" + item.ID + "_EFFECTDESC$";

                    // With no name attribute, id 12 gets the name £ITEM_12_NAME£.
                    XmlNode nameNode = node.Attributes.GetNamedItem("name");
					item.Name = nameNode == null ? "£ITEM_" + item.ID + "_NAME£" : nameNode.Value; // value displayed in case the name is not set

                    XmlNode equipNode = node.Attributes.GetNamedItem("equipment");
                    // These flags accept only the exact lowercase string true; any other value
                    // leaves them false.
                    if (equipNode != null && equipNode.Value == "true")
                    {
                        item.Equipment = true;
                    }

                    XmlNode typeNode = node.Attributes.GetNamedItem("type");
                    if (typeNode != null)
                    {
                        // The integer is cast as is and then picks the type sprite; type 2 uses
                        // typeSprites[2].
                        item.Type = (Item.EItemType)(Int32.Parse(typeNode.Value));
                    }
                    // Without a type attribute, Type stays None (-1) and the item has no type icon.
                    if (item.Type != Item.EItemType.None)
                        item.TypeIcon = typeSprites[(int)item.Type];

                    XmlNode slotNode = node.Attributes.GetNamedItem("requireSlot");
                    if (slotNode != null && slotNode.Value == "true")
                    {
                        item.RequireSlot = true;
                    }

                    XmlNode chestItemNode = node.Attributes.GetNamedItem("chestItem");
                    if (chestItemNode != null && chestItemNode.Value == "true")
                    {
                        item.ChestItem = true;
                    }

                    XmlNode superiorQualityNode = node.Attributes.GetNamedItem("superiorQuality");
                    if (superiorQualityNode != null && superiorQualityNode.Value == "true")
                    {
                        item.SuperiorQuality = true;
                    }

                    XmlNode chargingTypeNode = node.Attributes.GetNamedItem("chargingType");
                    if (chargingTypeNode != null)
                    {
                        item.ChargingType = (Item.EChargingType)(Int32.Parse(node.Attributes.GetNamedItem("chargingType").Value));
                    }

                    XmlNode iconNode = node.Attributes.GetNamedItem("icon");
                    if (iconNode != null)
                    {
                        // Without an icon attribute IconID stays 0, so sprite 0 is used.
                        item.IconID = Int32.Parse(iconNode.Value);
                    }

                    XmlNode slotStorageNode = node.Attributes.GetNamedItem("slots");
                    if (slotStorageNode != null)
                    {
                        item.Slots = Int32.Parse(slotStorageNode.Value);
                    }
                    
                    XmlNode localAvailNode = node.Attributes.GetNamedItem("availableLocal");
                    if (localAvailNode != null)
                    {
                        // Unlike the flags above, Boolean.Parse accepts any casing of true or
                        // false and throws FormatException for other text, which the catch below
                        // logs.
                        item.AvailableLocal = Boolean.Parse(localAvailNode.Value);
                    }

                    XmlNode fxTypeNode = node.Attributes.GetNamedItem("fxType");
                    if (fxTypeNode != null)
                    {
                        item.FXType = (Item.EFXType)(Int32.Parse(fxTypeNode.Value));
                    }

					// Each effect element needs type, value and midTurns attributes; familyType is
					// optional.
					XmlNodeList effectsNodes = XMLHelper.extractNodes(node, "effect");
                    foreach (XmlNode effectNode in effectsNodes)
                    {
                        Effect effect = new Effect();
						effect.Type = (EEffectType)(Int32.Parse(effectNode.Attributes.GetNamedItem("type").Value));
                        XmlNode familyType = effectNode.Attributes.GetNamedItem("familyType");
                        if(familyType!=null)
                        {
                            effect.FamilyType = (EEffectType)(Int32.Parse(familyType.Value));
                        }
                        effect.Value = Int32.Parse(effectNode.Attributes.GetNamedItem("value").Value);
                        effect.MidTurns = Int32.Parse(effectNode.Attributes.GetNamedItem("midTurns").Value);
                        item.Effects.Add(effect);
                    }
                }

                catch (FormatException e)
                {
					// Only FormatException is caught; the item keeps the fields parsed before the
					// error and is still added.
					Debug.LogError("Format error while parsing ItemDatabase XML file ! " + e.Message);   
                }

                try
                {
                    // A separate try, so an icon lookup failure only logs and the item is still
                    // added without an icon.
                    item.Icon = Singleton<SpriteDatabase>.Instance.Sprites[item.IconID];
                }
                catch (Exception ex)
                {
                    Debug.LogError("Item icon " + item.IconID + ": " + ex);
                }

                Items.Add(item);
            }

            // Set only after every node is processed, so listeners to this event see the full
            // list.
            Loaded = true;
            Events.Instance.Raise(new OnItemDatabaseLoaded());
			Debug.Log("Loaded item database");
        }
        #endregion
    }
}
