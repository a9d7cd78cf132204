/// <summary>
/// A single argument value handed to a cloud script.
/// </summary>
public class CloudScriptArgument<T>
{
    public T Value;

    public CloudScriptArgument(T value)
    {
        Value = value;
    }
}
