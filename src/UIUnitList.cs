/*
 * Builds a grid of character portraits from the character database and reorders it when the sort
 * settings, the character list or the current team change. Load creates one portrait for each
 * database entry plus empty filler slots, all kept in _charPortraits. SortChildren ranks the
 * portraits by whether their class flags contain the selected class bits, then by name, and stores
 * that ordering in _orderedList; ReloadUnits then moves the portraits into new rows that alternate
 * between maximum and minimum sizes. GetNext and GetPrev step through _orderedList using iterator,
 * which a show-infos event positions and every sort resets to zero. Event listeners are added
 * while the component is enabled and removed when it is disabled.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A UI character portrait list
/// </summary>
public class UIUnitList : UIList
{
    /// <summary>
    /// Every portrait AddObjectToRow has created, empty slots included.
    /// </summary>
    private List<CharacterPortrait> _charPortraits;
    /// <summary>
    /// The ordering from the last SortChildren call, kept for GetNext and GetPrev; it stays null
    /// until the first sort.
    /// </summary>
    private IOrderedEnumerable<CharacterPortrait> _orderedList;
    /// <summary>
    /// Class bits to highlight; a portrait matches when its class flags contain all of them.
    /// </summary>
    private CharacterStats.Class _sortingOrder;

    private ESort _secondSortType;
    private bool _ascending;
    private readonly Dictionary<ESort, System.Func<CharacterPortrait, string>> _unitSecondSort;
    /// <summary>
    /// Index into _orderedList used by GetNext and GetPrev.
    /// </summary>
    private int iterator;

    public UIUnitList()
    {
        _charPortraits = new List<CharacterPortrait>();
        _ascending = true;

        _unitSecondSort = new Dictionary<ESort, System.Func<CharacterPortrait, string>>
        {
            {ESort.Name, portrait => portrait.Infos!=null ? portrait.Infos.name : string.Empty},
            {ESort.Newest, portrait => portrait.Infos!=null ? portrait.Infos.name : string.Empty},
        };
    }

    private void Start()
    {
        // Without the database, nothing is built or sorted.
        if (CharacterDatabase.obj != null)
        {
            Load();
            SortChildren();
        }
    }

    /// <summary>
    /// Paired with OnDisable, so the handlers run only while the list is enabled.
    /// </summary>
    private void OnEnable()
    {
        Events.Instance.AddListener<OnShowCharacterInfosEvent>(HandleOnShowCharacterInfos);
        Events.Instance.AddListener<OnCharacterListChangedEvent>(HandleOnCharacterListChanged);
        Events.Instance.AddListener<OnCurrentTeamChangedEvent>(HandleOnCurrentTeamChanged);
    }

    private void OnDisable()
    {
        Events.Instance.RemoveListener<OnShowCharacterInfosEvent>(HandleOnShowCharacterInfos);
        Events.Instance.RemoveListener<OnCharacterListChangedEvent>(HandleOnCharacterListChanged);
        Events.Instance.RemoveListener<OnCurrentTeamChangedEvent>(HandleOnCurrentTeamChanged);
    }

    /// <summary>
    /// Handles the on current team changed event.
    /// </summary>
    /// <param name="e">The e.</param>
    private void HandleOnCurrentTeamChanged(OnCurrentTeamChangedEvent e)
    {
        SortChildren();
    }

    /// <summary>
    /// Handles the on show character infos.
    /// </summary>
    /// <param name="e">The e.</param>
    private void HandleOnShowCharacterInfos(OnShowCharacterInfosEvent e)
    {
        // Points iterator at the portrait showing the given infos; FindIndex returns -1 when none
        // matches, so the next GetNext lands on index 0.
        iterator = _orderedList.ToList().FindIndex(p => p.Infos == e.Infos);
    }

    /// <summary>
    /// Gets the next item in the list.
    /// </summary>
    /// <returns></returns>
    public CharacterInfo GetNext()
    {
        // Empty slots sort after all characters, so reaching one marks the end of the real entries
        // and iterator wraps to 0. With three characters, iterator 2 steps to 3, which is an empty
        // slot, and the first character is returned.
        iterator++;
        if (_orderedList.ElementAt(iterator).Infos == null)
            iterator = 0;
        return _orderedList.ElementAt(iterator).Infos;
    }

    /// <summary>
    /// Gets the previous item in the list.
    /// </summary>
    /// <returns></returns>
    public CharacterInfo GetPrev()
    {
        iterator--;
        // Going below zero wraps to the last character. Its index is the number of filled
        // portraits minus one, because filled portraits come first in the ordering; with six
        // characters, -1 becomes 5.
        if (iterator < 0)
            iterator = _charPortraits.FindAll(s => s.Infos != null).Count - 1;
        return _orderedList.ElementAt(iterator).Infos;
    }

    /// <summary>
    /// Loads the UI list with the characterDatabase
    /// </summary>
    private void Load()
    {
        for (var i = 0; i < transform.childCount; i++)
            Destroy(transform.GetChild(i).gameObject);

        transform.DetachChildren();

        // isPair flips before each row, so the first row takes MaximumElementsInRow slots.
        var isPair = true;
        var nextRow = true;
        Transform row = null;

        foreach (var pair in CharacterDatabase.obj.characters)
        {
            if (nextRow)
            {
                row = Instantiate(RowPrefab).transform;
                row.SetParent(transform, false);
                nextRow = false;
                isPair = !isPair;
            }
            AddObjectToRow(row, pair.Value);
            if (row.childCount == (isPair ? MinimumElementsInRow : MaximumElementsInRow))
                nextRow = true;
        }

        // Pads the last partial row with empty slots.
        while (!nextRow)
        {
            AddObjectToRow(row, null);
            if (row.childCount == (isPair ? MinimumElementsInRow : MaximumElementsInRow))
                nextRow = true;
        }
        // Appends three empty rows, continuing the alternation. With the defaults of 5 and 4 and
        // seven characters in rows of 5 and 4, these rows hold 5, 4 and 5 empty slots.
        for (int i = 0; i < 3; i++)
        {
            row = Instantiate(RowPrefab).transform;
            row.SetParent(transform, false);
            isPair = !isPair;
            for (int j = isPair ? MinimumElementsInRow : MaximumElementsInRow; j > 0; j--)
            {
                AddObjectToRow(row, null);
            }
        }
    }

    /// <summary>
    /// Rebuilds the rows from an ordered sequence, reparenting existing portraits instead of
    /// creating new ones; row sizes follow the same alternation as Load.
    /// </summary>
    private void ReloadUnits(IEnumerable<CharacterPortrait> portraits)
    {
        for (var i = 0; i < transform.childCount; i++)
            Destroy(transform.GetChild(i).gameObject);

        transform.DetachChildren();

        var isPair = true;
        var nextRow = true;
        Transform row = null;

        foreach (var portrait in portraits)
        {
            if (nextRow)
            {
                row = Instantiate(RowPrefab).transform;
                row.SetParent(transform, false);
                nextRow = false;
                isPair = !isPair;
            }
            if (portrait != null)
                portrait.transform.SetParent(row);

            if (row.childCount == (isPair ? MinimumElementsInRow : MaximumElementsInRow))
                nextRow = true;
        }
    }

    /// <summary>
    /// Adds a unitInfo to the current UI list
    /// </summary>
    /// <param name="row">Cuurent row to allocate the characterInfo</param>
    /// <param name="charInfo">The character, or null for an empty slot</param>
    private void AddObjectToRow(Transform row, CharacterInfo charInfo)
    {
        var portrait = Instantiate(ObjectPrefab).GetComponent<CharacterPortrait>();
        // Filled slots get a white shadow with the blank shadow sprite, plus the character's
        // portrait.
        if (charInfo != null)
        {
            portrait.Shadow.color = Color.white;
            portrait.Shadow.sprite = portrait.ShadowBlank;
            portrait.Portrait.sprite = charInfo.portrait;
        }
        else
        {
            // Empty slots hide the portrait image and disable the Animator.
            portrait.Portrait.enabled = false;
            portrait.GetComponent<Animator>().enabled = false;
        }

        // Infos stays null for empty slots, which is how sorting and GetNext tell them apart from
        // characters.
        portrait.Infos = charInfo;
        portrait.transform.SetParent(row, false);
        _charPortraits.Add(portrait);
    }

    /// <summary>
    /// Sets the type of the second sort.
    /// </summary>
    /// <param name="value">The sort type.</param>
    public void SetSortType(int value)
    {
        // Only stores the key; the order updates on the next SortChildren call, such as the one
        // SetSortOrder makes.
        _secondSortType = (ESort) value;
    }

    /// <summary>
    /// Sets the order of the children : Descending or Ascending
    /// </summary>
    /// <param name="ascending">if set to <c>true</c> [ascending].</param>
    public void SetSortOrder(bool ascending)
    {
        _ascending = ascending;
        SortChildren();
    }

    /// <summary>
    /// Sort the UI children
    /// </summary>
    /// <param name="value">class to highlight</param>
    public void TriggerSort(int value)
    {
        // The value is used directly as class bits, with no offset.
        _sortingOrder = (CharacterStats.Class) value;
        SortChildren();
    }

    public void ResetSort()
    {
        _sortingOrder = CharacterStats.Class.NONE;
        SortChildren();
    }

    /// <summary>
    /// Handles the on character list changed event.
    /// </summary>
    /// <param name="e">The e.</param>
    private void HandleOnCharacterListChanged(OnCharacterListChangedEvent e)
    {
        SortChildren();
    }

    /// <summary>
    /// Sorts the children.
    /// </summary>
    public void SortChildren()
    {
        // The rank is 0 when classFlags contain every bit of _sortingOrder, 1 for other characters
        // and 2 for empty slots. Empty slots therefore always follow every character, which
        // GetNext and GetPrev rely on.
        _orderedList = _charPortraits.OrderBy(portrait => portrait.Infos!=null 
            ? (portrait.Infos.stats.classFlags & _sortingOrder) == _sortingOrder ? 0 : 1
            : 2);
        
        // Ties within a rank are ordered by name, ascending or descending.
        if (_ascending)
            _orderedList = _orderedList.ThenBy(_unitSecondSort[_secondSortType]);
        else
            _orderedList = _orderedList.ThenByDescending(_unitSecondSort[_secondSortType]);

        foreach (var portrait in _charPortraits)
        {
            // Each portrait updates its own appearance from the selected class bits.
            portrait.Refresh(_sortingOrder);
        }

        // Portraits leave their rows first, so that destroying the rows in ReloadUnits does not
        // destroy the portraits with them.
        for (var i = 0; i < transform.childCount; i++)
            transform.GetChild(i).DetachChildren();

        ReloadUnits(_orderedList);
        // Any previous browsing position is dropped after a re-sort.
        iterator = 0;
    }
}
