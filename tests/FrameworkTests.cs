/*
 * Checks the Events hub: a raise reaches each listener added for that exact event type, removal
 * matches listeners by delegate equality, and base-class listeners miss subclass events.
 */
using Xunit;

public class FrameworkTests
{
    public FrameworkTests()
    {
        TestWorld.Reset();
    }

    /// <summary>
    /// Kept in a field so the method listener can later be removed through an equal delegate.
    /// </summary>
    private int first;

    private void HandleOnTeamInit(OnTeamInitEvent e)
    {
        first++;
    }

    [Fact]
    public void RaisedEventReachesListenersButNotRemovedOnes()
    {
        int second = 0;
        Events.Instance.AddListener<OnTeamInitEvent>(HandleOnTeamInit);
        Events.Instance.AddListener<OnTeamInitEvent>(e => second++);
        Events.Instance.Raise(new OnTeamInitEvent());

        // The game's scripts remove a new delegate equal to the one they added.
        Events.Instance.RemoveListener(new Events.EventDelegate<OnTeamInitEvent>(this.HandleOnTeamInit));
        Events.Instance.Raise(new OnTeamInitEvent());

        // One call from before the removal; the lambda, never removed, heard both raises.
        Assert.Equal(1, first);
        Assert.Equal(2, second);
    }

    [Fact]
    public void ListenersOfABaseEventClassDoNotHearItsSubclasses()
    {
        int hurt = 0;
        Events.Instance.AddListener<OnIsHurtEvent>(e => hurt++);
        Events.Instance.Raise(new OnWillBeHurtEvent());
        Assert.Equal(0, hurt);
    }
}
