/*
 * Holds an item's data and defines how using it works. Clone builds a copy with its own list of
 * cloned effects. Use applies cloned effects to each target and spends one charge. It equips a
 * clone on each target when a slot is required, and raises consume or equip, UI refresh and use
 * events per target.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Gameplay
{	
	[Serializable]
	public class Item : ITooltipData
	{
		[System.Flags]
		public enum EItemType
		{
			/// <summary>
			/// None is -1, not zero; ItemDatabase uses any other value as an index into its
			/// typeSprites array.
			/// </summary>
			None 		= -1,
			Consumable 	= 0,
			Equipment	= 1,
            Orb         = 2,
		}
		
		[System.Flags]
		public  enum EChargingType
		{
			/// <summary>
			/// Values combine as bits, so 3 means both AllyKilled and EnemyKilled.
			/// </summary>
			None			= 0,
			AllyKilled		= 1 << 0,
			EnemyKilled		= 1 << 1,
		}

        public enum EFXType
        {
            None = -1,
            Consume,
            Equipment,
            ConsumeBonus,
        }

		public int ID;
		public Sprite Icon;
		public int IconID;
		public Sprite TypeIcon;
		public string Name;
		public ETarget Target;
		public int ActiveCharges;
		public  int Charges = 1;
		public List<Effect> Effects = new List<Effect>();
		public EItemType Type = EItemType.None;
		public EChargingType ChargingType;
		
		public string EffectDescription { get; set; }
		
		public bool ChestItem;
		public string Description;
		public bool SuperiorQuality;
		public bool Equipment;
		public bool RequireSlot;
		public int Slots;
		public bool AvailableLocal;

        public EFXType FXType;

		/// <summary>
		/// Any nonzero Slots count makes this a bag item.
		/// </summary>
		public bool isBagItem()
		{
			return this.Slots != 0;
		}
		
		public Item ()
		{
		}

		/// <summary>
		/// Every field is carried over; sprites and strings are shared, while each effect is copied
		/// through its own Clone into a fresh list.
		/// </summary>
		public Item Clone()
		{
			Item Cloned = new Item();
			Cloned.ID = this.ID;
			Cloned.Name = this.Name;
			Cloned.Target = this.Target;
			Cloned.Charges = this.Charges;
			Cloned.ChestItem = this.ChestItem;
			Cloned.Effects = new List<Effect>();
			this.Effects.ForEach(effect => Cloned.Effects.Add(effect.Clone()));
			Cloned.Icon = this.Icon;
            Cloned.IconID = this.IconID;
			Cloned.Description = this.Description;
			Cloned.SuperiorQuality = this.SuperiorQuality;
			Cloned.Equipment = this.Equipment;
			Cloned.Type = this.Type;
			Cloned.ActiveCharges = this.ActiveCharges;
			Cloned.ChargingType = this.ChargingType;
			Cloned.RequireSlot = this.RequireSlot;
			Cloned.Slots = this.Slots;
            Cloned.FXType = this.FXType;
			Cloned.EffectDescription = this.EffectDescription;
			Cloned.TypeIcon = this.TypeIcon;
			Cloned.AvailableLocal = this.AvailableLocal;
			return Cloned;
		}
		
		public void Use(UnitBe[] Targets)
		{
			Debug.Log("Use object " + this.Name);
			foreach (var target in Targets)
			{
				foreach (var effect in this.Effects)
				{
					// These are set on this item's own effects just before each clone is taken for
					// a target.
					effect.AppliedBy = null;
					effect.ParentEffectList = Effects;
					target.State.AddEffect(effect.Clone());
                }
			}

            // One charge is spent per call whatever the number of targets, and neither counter
            // goes below zero.
            if (Charges > 0)
                Charges--;

            if (ActiveCharges > 0)
                ActiveCharges--;

            foreach (UnitBe target in Targets)
            {
                if (RequireSlot)
                {
                    // Each target gets its own clone, taken after the charges were decremented, so
                    // the equipped copy carries the reduced counts.
                    target.Equipments.Add(Clone());
                }

                // FXType None raises neither a consume nor an equip event, but the UI update and
                // use events are still raised for every target.
                switch (FXType)
                {
                    case EFXType.Consume:
                    case EFXType.ConsumeBonus:
                        Events.Instance.Raise(new OnConsumeItemEvent { target = target, item = this });
                        break;

                    case EFXType.Equipment:
                        Events.Instance.Raise(new OnEquipItemEvent(target, this));
                        break;
                }
                Events.Instance.Raise(new OnUpdateUIEvent { Unit = target });
                Events.Instance.Raise(new OnUseItemEvent(target, this));
            }
		}
	}
}
