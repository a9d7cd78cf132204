using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A value shown in a Text: setting it updates the text.
/// </summary>
public class VisibleParameter<T>
{
    private Text _text;
    private T _value;

    public VisibleParameter(Text text, T value)
    {
        _text = text;
        Set(value);
    }

    public T Get()
    {
        return _value;
    }

    public void Set(T value)
    {
        _value = value;
        if (_text != null)
            _text.text = Format(value);
    }

    protected virtual string Format(T value)
    {
        return value.ToString();
    }
}
