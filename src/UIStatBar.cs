using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A prefab that represent UI stat bar with it fill percentage and it's value
/// </summary>
public class UIStatBar : MonoBehaviour
{
    [SerializeField] private Image _fill;
    [SerializeField] private Text _text;

    /// <summary>
    /// Sets the UI image fill as fixed sized and the value text ajusted to the filling bar
    /// </summary>
    /// <param name="fillAmount">a float between 0 and 1</param>
    /// <param name="value">The value to be displayed.</param>
    public void SetValues(float fillAmount, int value)
    {
        _fill.fillAmount = fillAmount;
        // Text width follows the filled part minus 5 units; a 200-wide bar at 0.5 gives 95.
        _text.rectTransform.sizeDelta = new Vector2(_fill.rectTransform.sizeDelta.x * fillAmount - 5,
            _text.rectTransform.sizeDelta.y);
        _text.text = value.ToString();
    }
}
