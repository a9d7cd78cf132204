using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A duration in seconds, shown as m:ss.
/// </summary>
public class VisibleTimeParameter : VisibleParameter<float>
{
    public VisibleTimeParameter(Text text, float value) : base(text, value)
    {
    }

    protected override string Format(float value)
    {
        int seconds = (int)value;
        return string.Format("{0}:{1:00}", seconds / 60, seconds % 60);
    }
}
