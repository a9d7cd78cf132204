/// <summary>
/// A single argument value handed to a cloud script.
/// </summary>
public class kw<T>
{
    public T Value;

    public kw(T value)
    {
        Value = value;
    }
}
