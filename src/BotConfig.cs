/// <summary>
/// Player configuration whose constructor sets the inherited Type field to Bot.
/// </summary>
public class BotConfig : PlayerConfig
{
    public BotConfig()
    {
        Type = EPlayerConfigType.Bot;
    }
}
