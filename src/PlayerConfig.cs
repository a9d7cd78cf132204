/// <summary>
/// Abstract base for player settings; subclasses such as BotConfig assign Type in constructors.
/// </summary>
public abstract class PlayerConfig
{
    public EPlayerConfigType Type;
    public int Level;
    public string Name;
    public TeamSettings Team;
}
