using Xunit;

public class FrameworkTests
{
    public FrameworkTests()
    {
        TestWorld.Reset();
    }

    [Fact]
    public void RaisedEventReachesListenersButNotRemovedOnes()
    {
        int first = 0, second = 0;
        Events.EventDelegate<OnTeamInitEvent> firstListener = e => first++;
        Events.Instance.AddListener(firstListener);
        Events.Instance.AddListener<OnTeamInitEvent>(e => second++);
        Events.Instance.Raise(new OnTeamInitEvent());

        Events.Instance.RemoveListener(firstListener);
        Events.Instance.Raise(new OnTeamInitEvent());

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

    [Fact]
    public void SingletonIsCreatedOnFirstUseAndInitialisedOnce()
    {
        Game game = Game.Instance;
        Assert.Same(game, Singleton<Game>.Instance);
        Assert.False(game.Playing);

        Events.Instance.Raise(new OnInitializeGameEvent());

        Assert.True(game.Playing);
        Assert.Equal(3, game.PlayersConfig.Players.Length);
    }
}
