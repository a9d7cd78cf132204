/// <summary>
/// The match clock.
/// </summary>
public static class TurnTimeText
{
    public static string MatchTime()
    {
        throw new System.NotImplementedException();
    }
}
