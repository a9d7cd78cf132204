/*
 * Holds a saved team (name, units by id and spec id, and item ids) and converts it to and from a
 * JSON string. SetUnits, SetItems and UnSerialize fill the lists. SetUnits and UnSerialize also
 * recompute SameMercenaries as the highest number of times any unit id repeats.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class TeamSettings
{
    public struct SUnit
    {
        public int Id;
        public int SpecId;
    }

    public string Name = string.Empty;

    public List<SUnit> Units = new List<SUnit>();
    /// <summary>
    /// Derived and not serialized: recomputed from Units each time they are set or read.
    /// </summary>
    public int SameMercenaries = 0;
    public List<int> ItemIds = new List<int>();

    private const string _idTag = "id";
    private const string _specIdTag = "specId";
    private const string _nameTag = "name";
    private const string _unitsTag = "units";
    private const string _itemsTag = "items";
    private const string _maxMercTag = "maxMercenaries";
    private const string _sameMercTag = "sameMercenaries";

    public TeamSettings(string serializedString)
    {
        UnSerialize(serializedString);
    }

    public TeamSettings()
    {
    }

    public void SetUnits(List<CharacterInfo> infos)
    {
        Units.Clear();
        foreach (CharacterInfo info in infos)
        {
            Units.Add(new SUnit()
            {
                Id = info.id,
                SpecId = 0,
            });
        }

        // One counter per EUnit value, indexed by unit id, so each id must lie within the enum's
        // range. Example: ids 2, 2 and 5 give a maximum count of 2.
        int[] counts = new int[Enum.GetValues(typeof(EUnit)).Length];
        for (int i = 0; i < Units.Count; i++)
        {
            counts[Units[i].Id] += 1;
        }

        SameMercenaries = counts.Max();
	}

    /// <summary>
    /// Null entries are skipped, so the ids are packed: items A, null, B give ids for A and B only,
    /// which LoadItems then places in slots 0 and 1.
    /// </summary>
    public void SetItems(Gameplay.Item[] items)
    {
        ItemIds.Clear();
        foreach (Gameplay.Item it in items)
        {
            if (it != null)
                ItemIds.Add(it.ID);
        }
    }

    #region serializing

    /// <summary>
    /// Writes the name, a units array of id and specId objects, and an items array of ints; pretty
    /// is passed to Print.
    /// </summary>
    public string Serialize(bool pretty = false)
    {
        JSONObject settings = new JSONObject();

        settings.AddField(_nameTag, Name);

        JSONObject units = new JSONObject(JSONObject.Type.ARRAY);
        foreach (SUnit unit in Units)
        {
            JSONObject data = new JSONObject();
            data.AddField(_idTag, unit.Id);
            data.AddField(_specIdTag, unit.SpecId);
            units.Add(data);
        }

        settings.AddField(_unitsTag, units);

        JSONObject items = new JSONObject(JSONObject.Type.ARRAY);
        foreach (int id in ItemIds)
        {
            items.Add(id);
        }

        settings.AddField(_itemsTag, items);

        return settings.Print(pretty);
    }

    /// <summary>
    /// Adds to the current lists rather than replacing them. A missing name keeps the current one,
    /// and missing or non-array units or items add nothing.
    /// </summary>
    public void UnSerialize(string serializedString)
    {
        
        JSONObject settings = new JSONObject(serializedString);
        
        if (settings[_nameTag] != null)
            Name = settings[_nameTag].str;
        
        if (settings[_unitsTag] != null && settings[_unitsTag].list != null)
        {
            foreach (JSONObject data in settings[_unitsTag].list)
            {
                // Every unit entry needs both an id field and a specId field.
                Units.Add(new SUnit()
                {
                    Id = (int)data[_idTag].i,
                    SpecId = (int)data[_specIdTag].i,
                });
            }
        }

        if (settings[_itemsTag] != null && settings[_itemsTag].list != null)
        {
            foreach (JSONObject data in settings[_itemsTag].list)
            {
                ItemIds.Add((int)data.i);
            }
        }
        int[] counts = new int[Enum.GetValues(typeof(EUnit)).Length];
        for (int i = 0; i < Units.Count; i++)
        {
            counts[Units[i].Id] += 1;
        }

        SameMercenaries = counts.Max();
    }
    #endregion
}
