/*
 * Makes groups of UI buttons act like radio sets. Start collects each group's UIButton components
 * from its holder objects and may click and select a default button. Each button-clicked event
 * from the shared Events hub then deselects the other selected buttons in the clicked button's
 * group, or in every group when OnlyOneGroupActive is set. CountSelected carries a per-group
 * selection tally between events, and Reset clears it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ButtonGroupManager : MonoBehaviour
{
    [Serializable]
    public class ButtonGroup
    {
        public bool FirstActiveByDefault;
        public List<GameObject> ButtonHolder;
        /// <summary>
        /// Filled in Start by appending the UIButton components found under each holder object, so
        /// Buttons[0] is the first button found under the first holder.
        /// </summary>
        [HideInInspector] public List<UIButton> Buttons;
        /// <summary>
        /// Raised on each selection event that touches the group and lowered when one of its
        /// buttons deselects; Reset sets it back to zero.
        /// </summary>
        [HideInInspector] public int CountSelected;
    }

    public bool OnlyOneGroupActive;
    [SerializeField] private bool _atLeastOneActive = true;
    
    public List<ButtonGroup> Groups = new List<ButtonGroup>();

    private void Start()
    {
        for (int group = 0; group < Groups.Count; group++)
        {
            for (int buttons = 0; buttons < Groups[group].ButtonHolder.Count; buttons++)
            {
                Groups[group].Buttons.AddRange(Groups[group].ButtonHolder[buttons].GetComponentsInChildren<UIButton>());
            }
            
            // With OnlyOneGroupActive false, only group 0 can receive a default selection, even if
            // later groups set FirstActiveByDefault; this needs a non-empty Buttons list.
            if ((OnlyOneGroupActive || (!OnlyOneGroupActive && group == 0)) 
                && Groups[group].FirstActiveByDefault)
            {
                Groups[group].Buttons[0].OnClick.Invoke();
                Groups[group].Buttons[0].Select();
            }
        }
    }

    /// <summary>
    /// Deselects every selected button, firing OnClick where InvokeOnDeselect is set, then zeroes
    /// the counters and reapplies the default selection from Start.
    /// </summary>
    public void Reset()
    {
        for (int group = 0; group < Groups.Count; group++)
        {
            for (int buttons = 0; buttons < Groups[group].Buttons.Count; buttons++)
            {
                if (Groups[group].Buttons[buttons].Selected)
                {
                    Groups[group].Buttons[buttons].Deselect();
                    
                    if (Groups[group].Buttons[buttons].InvokeOnDeselect)
                    {
                        Groups[group].Buttons[buttons].OnClick.Invoke();
                    }
                }
            }

            Groups[group].CountSelected = 0;

            if ((OnlyOneGroupActive || (!OnlyOneGroupActive && group == 0)) 
                && Groups[group].FirstActiveByDefault)
            {
                Groups[group].Buttons[0].OnClick.Invoke();
                Groups[group].Buttons[0].Select();
            }
        }
    }

    private void OnEnable()
    {
        // Paired with OnDisable, so a disabled manager ignores clicks.
        Events.Instance.AddListener<OnButtonClickedEvent>(HandleOnButtonClicked);
    }

    private void OnDisable()
    {
        Events.Instance.RemoveListener<OnButtonClickedEvent>(HandleOnButtonClicked);
    }

    private void HandleOnButtonClicked(OnButtonClickedEvent e)
    {
        // Clicks on buttons outside every group are ignored.
        bool monitored = false;

        for (int group = 0; group < Groups.Count; group++)
        {
            if (Groups[group].Buttons.Contains(e.Button))
            {
                monitored = true;
                break;
            }
        }

        if (monitored)
        {
            if (e.Button.Selected)
            {
                for (int group = 0; group < Groups.Count; group++)
                {
                    // With OnlyOneGroupActive, every group's counter goes up, so with three groups
                    // one click raises each counter by 1.
                    if (Groups[group].Buttons.Contains(e.Button) || OnlyOneGroupActive)
                    {
                        Groups[group].CountSelected++;

                        for (int buttons = 0; buttons < Groups[group].Buttons.Count; buttons++)
                        {
                            // The clicked button is skipped so it stays the single selection.
                            if (Groups[group].Buttons[buttons].Selected && Groups[group].Buttons[buttons] != e.Button)
                            {
                                Groups[group].Buttons[buttons].Deselect();
                                if (Groups[group].Buttons[buttons].InvokeOnDeselect)
                                {
                                    Groups[group].Buttons[buttons].OnClick.Invoke();
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                for (int group = 0; group < Groups.Count; group++)
                {
                    if (Groups[group].Buttons.Contains(e.Button))
                    {
                        // Because of the break below, only the first group that contains the
                        // button is adjusted.
                        Groups[group].CountSelected--;
                        
                        // Example: a counter at 1 drops to 0, and if FirstActiveByDefault is set,
                        // the group's first button is clicked and selected again.
                        if (Groups[group].CountSelected <= 0 && Groups[group].FirstActiveByDefault)
                        {
                            Groups[group].Buttons[0].OnClick.Invoke();
                            Groups[group].Buttons[0].Select();
                        }
                        
                        break;
                    }
                }

                int countSelected = 0;
                for (int i = 0; i < Groups.Count; i++)
                {
                    countSelected += Groups[i].CountSelected;        
                }
                
                // If the counters sum to zero, group 0's first button is chosen whether or not
                // FirstActiveByDefault is set.
                if (countSelected == 0)
                {
                    Groups[0].Buttons[0].OnClick.Invoke();
                    Groups[0].Buttons[0].Select();
                }
            }
        }
    }
}
