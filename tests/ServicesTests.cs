/*
 * Checks the online services around a match: PlayFab statistics fetched on login and raised by an
 * online win, together with the analytics event, cloud script call and room event sent at the end;
 * title news loaded into the news carrousel, which advances, wraps and opens; every synchronised
 * event surviving a send and a delivery through the Photon room; and which online clicks are sent
 * or taken depending on the team turn. The constructor resets the world and the recorded PlayFab
 * state and leaves any room.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ExitGames.Client.Photon;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using Xunit;

public class ServicesTests
{
    public ServicesTests()
    {
        TestWorld.Reset();
        PlayFabStandIn.Reset();
        Room.Leave();
    }

    [Fact]
    public void StatisticsAreFetchedOnLoginAndAnOnlineWinReportsThem()
    {
        // An earlier session left a total on the account.
        PlayFabClientAPI.LoginWithCustomID(new LoginWithCustomIDRequest { CustomId = "Player", CreateAccount = true }, null, null);
        // The account is created under one custom id and given a WinByKills total of 3 before the
        // managers exist, so the login has something to fetch.
        PlayFabClientAPI.UpdatePlayerStatistics(new UpdatePlayerStatisticsRequest { Statistics = new List<StatisticUpdate> { new StatisticUpdate { StatisticName = StatisticsManager.WinByKills, Value = 3 } } }, null, null);

        PlayFabManager playFab = new GameObject("PlayFab").AddComponent<PlayFabManager>();
        PhotonTurnbaseManager photon = new GameObject("Photon").AddComponent<PhotonTurnbaseManager>();
        photon.JoinRoom("match");
        // One step is enough for the manager to log in and load the stored total.
        EngineHost.Step();
        Assert.True(playFab.Connected);
        Assert.Equal(3, StatisticsManager.Instance.Stats[StatisticsManager.WinByKills]);

        // A match with a multiplayer player is online, so its win is reported.
        Game.Instance.PlayersConfig.CreateMatch(new PlayerConfig[] { new LocalPlayerConfig(), new MultiplayerPlayerConfig(), new BotConfig() });
        Events.Instance.Raise(new OnInitializeGameEvent());
        // 65.5 seconds of play are run before Blue gets the configured soul shards, which ends the
        // game as a win by kills.
        EngineHost.Run(65.5f);
        EndGameManager.Instance.AddSouls(ETeam.Blue, GameConfiguration.Instance.SoulShards);

        int total = 0;
        PlayFabClientAPI.GetPlayerStatistics(new GetPlayerStatisticsRequest(), r => total = r.Statistics.Single(s => s.StatisticName == StatisticsManager.WinByKills).Value, null);
        // The win adds one to the stored total, 3 to 4.
        Assert.Equal(4, total);
        var match = Assert.Single(Analytics.SentEvents);
        Assert.Equal("MatchEnd", match.Key);
        Assert.Equal(StatisticsManager.WinByKills, match.Value[StatisticsManager.MatchResult]);
        // Match time is reported as minutes and seconds: 65.5 s gives "1:05".
        Assert.Equal("1:05", match.Value["Time"]);
        Assert.Equal(GameConfiguration.Instance.SoulShards, match.Value[StatisticsManager.MercenaryKill]);
        ExecuteCloudScriptRequest call = Assert.Single(PlayFabStandIn.CloudScriptCalls);
        Assert.Equal(nameof(ECloudScript.OnGameEnd), call.FunctionName);
        // One OnGameEnd cloud script call carries true, and the room receives the single
        // OnGameFinished event.
        Assert.True(((CloudScriptArgument<bool>)call.FunctionParameter).Value);
        Assert.Equal((byte)EEventCode.OnGameFinished, Assert.Single(Room.Current.Sent).Code);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TitleNewsFillTheCarrouselWhichAdvancesAndOpens()
    {
        string background = Path.Combine(Path.GetTempPath(), "news-background.png");
        // The bytes are written to a temporary file that the first news names as its background
        // through a file URI.
        File.WriteAllBytes(background, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg=="));
        PlayFabStandIn.TitleNews.Add(new TitleNewsItem { NewsId = "1", Title = "Patch", Timestamp = DateTime.Today, Body = "{\"content\":\"A new map\",\"backgroundUrl\":\"" + new Uri(background).AbsoluteUri + "\"}" });
        // The second news has a plain-text body, which is shown as its content unchanged.
        PlayFabStandIn.TitleNews.Add(new TitleNewsItem { NewsId = "2", Title = "Event", Timestamp = DateTime.Today, Body = "Plain text" });

        GameObject menu = new GameObject("Carrousel");
        RectTransform content = new GameObject("Content").GetComponent<RectTransform>();
        content.SetParent(menu.transform);
        News[] news = new News[2];
        for (int i = 0; i < news.Length; i++)
        {
            news[i] = new GameObject("News").AddComponent<News>();
            news[i].transform.SetParent(content);
            // The news sit 800 units apart, so showing news i puts Content at x = −800 × i.
            news[i].transform.position = new Vector3(800 * i, 0, 0);
            news[i].Title = new GameObject("Title").AddComponent<Text>();
            news[i].Content = new GameObject("Text").AddComponent<Text>();
            news[i].Date = new GameObject("Date").AddComponent<Text>();
            news[i].BackgroundImage = new GameObject("Background").AddComponent<Image>();
            news[i].Loading = new GameObject("Loading");
        }
        NewsCarrousel carrousel = menu.AddComponent<NewsCarrousel>();
        carrousel.Content = content;
        carrousel.Buttons = new List<UIButton>();
        for (int i = 0; i < news.Length; i++)
        {
            int index = i;
            UIButton button = new GameObject("Dot").AddComponent<UIButton>();
            // Dots start inactive and are shown for the loaded news.
            button.gameObject.SetActive(false);
            button.OnClick.AddListener(() => carrousel.TranslateCarrousel(index));
            carrousel.Buttons.Add(button);
        }
        // The manager's first step loads the title news into the carrousel's News children in
        // order.
        new GameObject("PlayFab").AddComponent<PlayFabManager>();
        EngineHost.Step();

        Assert.Equal("A new map", news[0].Content.text);
        // The background arrives a frame later, as a request does.
        Assert.Null(news[0].BackgroundImage.sprite);
        EngineHost.Step();
        Assert.NotNull(news[0].BackgroundImage.sprite);
        Assert.False(news[0].Loading.activeSelf);
        Assert.Equal("Event", news[1].Title.text);
        Assert.Equal("Plain text", news[1].Content.text);
        Assert.All(carrousel.Buttons, b => Assert.True(b.gameObject.activeSelf));

        // After 6.5 s the carrousel has moved to news 1: its dot is selected and Content is at
        // −800.
        EngineHost.Run(6.5f);
        Assert.True(carrousel.Buttons[1].Selected);
        Assert.Equal(-800f, content.position.x);
        News opened = null;
        Events.Instance.AddListener<OnOpenNewsEvent>(e => opened = e.News);
        carrousel.OpenNews();
        Assert.Same(news[1], opened);

        // After the last loaded news it comes back to the first.
        EngineHost.Run(6f);
        Assert.Equal(0f, content.position.x);

        // A failed background request is tried again RETRY_DELAY seconds later, not at once.
        string late = Path.Combine(Path.GetTempPath(), "news-late.png");
        File.Delete(late);
        news[1].Load(new TitleNewsItem { NewsId = "3", Title = "Late", Timestamp = DateTime.Today }, new JSONObject("{\"backgroundUrl\":\"" + new Uri(late).AbsoluteUri + "\"}"));
        // The request to the missing file fails on this step; the file then appears, but two more
        // steps still show no sprite, so there is no immediate retry.
        EngineHost.Step();
        File.Copy(background, late);
        EngineHost.Step();
        EngineHost.Step();
        Assert.Null(news[1].BackgroundImage.sprite);
        // The retry after RETRY_DELAY finds the file and sets the sprite.
        EngineHost.Run(News.RETRY_DELAY + 0.5f);
        Assert.NotNull(news[1].BackgroundImage.sprite);
        Assert.Empty(EngineHost.Exceptions);
    }

    private static T RoundTrip<T>(T e) where T : EventSynchronizer
    {
        // The listener keeps the last event heard; after Deliver that is the one rebuilt from the
        // room's content, which the networked assert confirms.
        T received = null;
        Events.EventDelegate<T> listener = r => received = r;
        Events.Instance.AddListener(listener);
        e.RaiseNetworkEvent();
        // The event just sent must carry its own event code.
        SentEvent sent = Room.Current.Sent.Last();
        Assert.Equal((byte)e.GetEventCode(), sent.Code);
        Room.Current.Deliver(sent.Code, sent.Content);
        Events.Instance.RemoveListener(listener);
        Assert.True(received.IsNetworkedEvent());
        return received;
    }

    [Fact]
    public void EverySynchronisedEventComesBackTheSameFromTheRoom()
    {
        new GameObject("Photon").AddComponent<PhotonTurnbaseManager>().JoinRoom("match");
        // A one-tile map and one unit with UID 7 give the delivered tile and unit events something
        // to resolve back to.
        TileBe tile = new GameObject("Tile").AddComponent<TileBe>();
        tile.Position = new TilePosition(0, 0);
        MapCreator.TileMap = new TileBe[,] { { tile } };
        Game.Instance.ClearArenaTiles();
        UnitBe unit = new GameObject("Unit").AddComponent<UnitBe>();
        unit.UID = 7;
        Game.Instance.Units.Add(unit);

        // Tile and unit come back as the same instances, not copies.
        Assert.Same(tile, RoundTrip(new OnTileClickedEvent { tile = tile }).tile);
        Assert.Same(unit, RoundTrip(new OnUnitClickedEvent { unit = unit }).unit);
        OnActionSelectedEvent action = RoundTrip(new OnActionSelectedEvent { Slot = AbilitySlot.Unit2, SelectedUnit = unit });
        Assert.Equal(AbilitySlot.Unit2, action.Slot);
        Assert.Same(unit, action.SelectedUnit);
        RoundTrip(new OnEndTurnCallEvent());
        RoundTrip(new OnRightClickEvent());
        Assert.Equal(3, RoundTrip(new OnItemClickedEvent { ItemSlot = 3 }).ItemSlot);
        OnItemPickedEvent picked = RoundTrip(new OnItemPickedEvent { ItemSlot = 1 });
        Assert.Equal(1, picked.ItemSlot);
        Assert.Equal(ETeam.Red, RoundTrip(new OnGameFinishedEvent { winningTeam = ETeam.Red }).winningTeam);
        // A networked echo is not sent again.
        picked.RaiseNetworkEvent();
        // Eight round trips sent eight events; the echoed pick adds none.
        Assert.Equal(8, Room.Current.Sent.Count);
    }
    [Fact]
    public void OnlineBlueClicksAreSentOnceAndRedOnesHandledOnlyOnRedsTurn()
    {
        const string Team = "{\"name\":\"T\",\"units\":[{\"id\":0,\"specId\":0},{\"id\":1,\"specId\":0},{\"id\":4,\"specId\":0},{\"id\":5,\"specId\":0}],\"items\":[]}";
        Game.Instance.PlayersConfig.CreateMatch(new PlayerConfig[] { new LocalPlayerConfig(), new MultiplayerPlayerConfig(), new BotConfig() });
        new GameObject("Photon").AddComponent<PhotonTurnbaseManager>().JoinRoom("match");
        ArenaScene.StartMatch(Team, Team);
        Room room = Room.Current;
        TurnbaseGameLogic logic = TurnbaseGameLogic.Instance;
        MapCreator map = MonoSingleton<MapCreator>.Instance;
        // Spawns with no unit on them, so a move there shows up in GetUnit.
        TilePosition freeBlue = map.BlueSpawns.Find(p => Game.Instance.GetUnit(p) == null);
        TilePosition freeRed = map.RedSpawns.Find(p => Game.Instance.GetUnit(p) == null);
        UnitBe blue = Game.Instance.GetUnit(map.BlueSpawns[0]);
        UnitBe red = Game.Instance.GetUnit(map.RedSpawns[0]);

        ArenaScene.Click(blue.Position.x, blue.Position.y);
        Assert.Same(blue, logic.ActionManager.UnitSelected);
        Assert.Equal((byte)EEventCode.OnUnitClick, Assert.Single(room.Sent).Code);

        // On Blue's turn a tile click or a right click from Red is ignored.
        room.Deliver((byte)EEventCode.OnTileClick, new Hashtable { ["PosX"] = freeBlue.x, ["PosY"] = freeBlue.y });
        room.Deliver((byte)EEventCode.OnRightClick, new Hashtable());
        // Nothing moved and the selection held.
        Assert.Same(blue, Game.Instance.GetUnit(map.BlueSpawns[0]));
        Assert.Same(blue, logic.ActionManager.UnitSelected);

        ArenaScene.EndTurn();
        Assert.Equal(ETeam.Red, logic.TeamTurn);
        // On Red's turn Red's delivered unit click and tile click move the Red unit to the free
        // spawn.
        room.Deliver((byte)EEventCode.OnUnitClick, new Hashtable { ["UID"] = red.UID });
        room.Deliver((byte)EEventCode.OnTileClick, new Hashtable { ["PosX"] = freeRed.x, ["PosY"] = freeRed.y });
        Assert.Same(red, Game.Instance.GetUnit(freeRed));
        // Only Blue's click and end turn went out.
        Assert.Equal(new[] { (byte)EEventCode.OnUnitClick, (byte)EEventCode.OnEndTurn }, room.Sent.Select(e => e.Code));

        // Back on Blue's turn, an end turn while the chest panel is open is neither taken nor sent.
        room.Deliver((byte)EEventCode.OnEndTurn, new Hashtable());
        // Red's end turn delivered from the room hands the turn back to Blue.
        Assert.Equal(ETeam.Blue, logic.TeamTurn);
        // Raising the chest-open event for Blue with the chest at (4,0) opens the panel without
        // any chest action.
        Events.Instance.Raise(new OnChestOpenEvent(ETeam.Blue, MapCreator.TileMap[4, 0].AttachedChest));
        ArenaScene.EndTurn();
        Assert.Equal(ETeam.Blue, logic.TeamTurn);
        // Still two: the refused end turn was not sent.
        Assert.Equal(2, room.Sent.Count);
        Assert.Empty(EngineHost.Exceptions);
    }
}
