/*
 * Builds bare engine objects carrying the game's UI, audio, player and background components, then
 * steps the engine so their start-up code runs. Each test checks the effect on sibling components
 * or on shared events. Errors caught by the engine host are checked empty at the end of the larger
 * tests. The bag tests trace slot accounting, where each item counts for its Slots value.
 */
using System.Collections.Generic;
using System.Linq;
using Gameplay;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class UIHelpersTests
{
    public UIHelpersTests()
    {
        TestWorld.Reset();
    }

    [Fact]
    public void PlayerManagerBuildsItsPlayersOnceWithEmptyBags()
    {
        PlayerManager manager = new GameObject("Players").AddComponent<PlayerManager>();
        GameObject copy = new GameObject("Copy");
        copy.AddComponent<PlayerManager>();
        // Step runs the components' start-up, after which the second PlayerManager's object is
        // gone and the first is PlayerManager.obj.
        EngineHost.Step();

        // Unity's == reports a destroyed object as null, which is how the removed duplicate is
        // detected.
        Assert.True(copy == null);
        Assert.Same(manager, PlayerManager.obj);
        Assert.Equal(new[] { "PLAYER 1", "PLAYER 2" }, manager.players.Select(p => p.team.name));
        Assert.Equal(Constants.PLAYER_COLORS[1], manager.players[1].team.color);
        BagInfo bag = manager.players[1].team.bag;
        Assert.Equal(Constants.BAG_SLOTS, bag.size);
        Assert.Equal(0, bag.usedSlots);
    }

    [Fact]
    public void BagCountsTheSlotsOfItsItemsNotTheEntries()
    {
        PlayerManager manager = new GameObject("Players").AddComponent<PlayerManager>();
        BagInfo bag = manager.players[0].team.bag;
        // Usage adds up each item's Slots: 2 + 3 = 5, though only two entries are set.
        bag.set(new Item { Slots = 2 }, 0);
        bag.set(new Item { Slots = 3 }, 1);
        Assert.Equal(5, bag.usedSlots);
        // Five used plus two more is refused by canAdd, and set with a 2-slot item throws
        // UnityException instead of overfilling.
        Assert.False(bag.canAdd(new Item { Slots = 2 }, 2));
        Assert.Throws<UnityException>(() => bag.set(new Item { Slots = 2 }, 2));

        // A replacement counts only the difference; emptying a slot frees its item's slots.
        bag.set(new Item { Slots = 3 }, 0);
        // Swapping slot 0's 2-slot item for a 3-slot one adds 1, giving 6, which the test expects
        // to fill the bag.
        Assert.True(bag.full());
        bag.set(null, 1);
        // Emptying slot 1 frees its 3 slots: 6 - 3 = 3.
        Assert.Equal(3, bag.usedSlots);

        manager.validate();
        Assert.Single(bag.items);
        manager.clear();
        // clear drops the items and resets the count while keeping the capacity.
        Assert.Equal(0, bag.usedSlots);
        Assert.Equal(Constants.BAG_SLOTS, bag.size);
    }

    [Fact]
    public void UIHelpersRunOnTheEngine()
    {
        // Button groups: the default button is selected, choosing another deselects it.
        GameObject holder = new GameObject("Holder");
        UIButton first = new GameObject("First").AddComponent<UIButton>();
        UIButton second = new GameObject("Second").AddComponent<UIButton>();
        first.transform.SetParent(holder.transform);
        second.transform.SetParent(holder.transform);
        ButtonGroupManager groups = new GameObject("Groups").AddComponent<ButtonGroupManager>();
        // The group's Buttons list starts empty. After Step, the test expects the holder's first
        // child, First, to be selected by default.
        groups.Groups.Add(new ButtonGroupManager.ButtonGroup { FirstActiveByDefault = true, ButtonHolder = new List<GameObject> { holder }, Buttons = new List<UIButton>() });

        GameObject scroll = new GameObject("Scroll");
        ScrollRect scrollRect = scroll.AddComponent<ScrollRect>();
        scrollRect.content = new GameObject("Content").GetComponent<RectTransform>();
        MouseWheelScroll wheel = scroll.AddComponent<MouseWheelScroll>();

        new GameObject("Mouse").AddComponent<MouseManager>();
        int cancels = 0;
        Events.Instance.AddListener<OnCancelPopupEvent>(e => cancels++);

        Camera camera = new GameObject("Camera").AddComponent<Camera>();
        camera.tag = "MainCamera";
        GameObject canvasObject = new GameObject("Canvas");
        Canvas canvas = canvasObject.AddComponent<Canvas>();
        canvasObject.AddComponent<CanvasLayerController>();
        GameObject otherCanvas = new GameObject("Other canvas");
        otherCanvas.AddComponent<Canvas>();
        otherCanvas.AddComponent<CanvasLayerController>();

        Animator navbar = new GameObject("Navbar").AddComponent<Animator>();
        navbar.gameObject.AddComponent<Navbar>();
        EngineHost.Step();

        Assert.True(first.Selected);
        // A click on the second button selects it and clears the first, so the group keeps one
        // selection.
        second.OnPointerClick(new PointerEventData(null));
        Assert.True(second.Selected);
        Assert.False(first.Selected);

        wheel.OnScroll(new PointerEventData(null) { scrollDelta = new Vector2(0, 2) });
        // A wheel delta of +2 moves the content's y by -2: one unit per step, with the opposite
        // sign.
        Assert.Equal(-2f, scrollRect.content.anchoredPosition.y);

        // Mouse button 1 is the right button in Unity. Its release is turned into exactly one
        // OnCancelPopupEvent.
        EngineHost.ReleaseMouse(1);
        EngineHost.Step();
        Assert.Equal(1, cancels);

        // CanvasLayerController gives the canvas the camera tagged MainCamera, and the second
        // controller's object is destroyed.
        Assert.Same(camera, canvas.worldCamera);
        Assert.True(otherCanvas == null);

        Events.Instance.Raise(new OnDropNavbarDownEvent());
        EngineHost.Run(10f);
        Assert.Equal(new[] { "Dropdown" }, navbar.Triggers);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void AudioPoolDropsAClipWhenEverySourceIsBusyAndTheMusicLauncherStartsItsMusic()
    {
        AudioSourcePool pool = new GameObject("Pool").AddComponent<AudioSourcePool>();
        AudioClip clip = new AudioClip { length = 3f };
        AudioManager audio = new GameObject("Audio").AddComponent<AudioManager>();
        new GameObject("Music").AddComponent<MusicLauncher>().Music = clip;
        EngineHost.Step();

        // i runs to PoolSize inclusive, so one more clip is played than there are sources. The
        // 3-second clip keeps every source busy.
        for (int i = 0; i <= pool.PoolSize; i++)
            pool.Play(clip);
        AudioSource[] sources = pool.GetComponents<AudioSource>();
        // Exactly PoolSize sources play the clip, so the extra request is dropped rather than
        // taking over a busy source.
        Assert.Equal(pool.PoolSize, sources.Count(s => s.LastPlayedClip == clip && s.isPlaying));
        Assert.Same(clip, audio.MusicSource.LastPlayedClip);
    }

    [Fact]
    public void BackgroundAndAnimationHelpersDriveTheirAnimators()
    {
        Animator rock = new GameObject("Rock").AddComponent<Animator>();
        rock.gameObject.AddComponent<BackgroundRockAnimationUnsynchronizer>();
        Animator star = new GameObject("Star").AddComponent<Animator>();
        star.transform.SetParent(new GameObject("Sky").transform);
        star.transform.parent.gameObject.AddComponent<BackgroundStarsBlinker>();
        BackgroundStarsSpawner spawner = new GameObject("Spawner").AddComponent<BackgroundStarsSpawner>();
        Animator movingStar = new GameObject("Moving star").AddComponent<Animator>();
        spawner.Stars.Add(movingStar);
        Animator pole = new GameObject("Pole").AddComponent<Animator>();
        pole.gameObject.AddComponent<FloatingPoteauUnsynchronizer>();
        pole.gameObject.AddComponent<FloatingPoteauLightUnsynchronizer>();
        MovieTexture movie = new MovieTexture();
        RawImage screen = new GameObject("Movie").AddComponent<RawImage>();
        screen.texture = movie;
        screen.gameObject.AddComponent<MovieTexturePlayer>();
        EngineHost.Step();

        // Start-up puts the rock animator in Idle and the spawner's star in Move, and starts the
        // movie looping.
        Assert.Equal("Idle", rock.CurrentState);
        Assert.Equal("Move", movingStar.CurrentState);
        Assert.True(movie.loop && movie.isPlaying);
        EngineHost.Run(10f);
        // Over ten seconds the sky's child star gets a Blink trigger and the pole gets a Play
        // trigger.
        Assert.Contains("Blink", star.Triggers);
        Assert.Contains("Play", pole.Triggers);

        // The hurt state's exit asks the UI to show the unit again.
        Animator hurt = new GameObject("Hurt").AddComponent<Animator>();
        UnitBe unit = new GameObject("Unit").AddComponent<UnitBe>();
        hurt.transform.SetParent(unit.transform);
        UnitBe updated = null;
        Events.Instance.AddListener<OnUpdateUIEvent>(e => updated = e.Unit);
        // The animator sits on a child of the unit, and the exit handler reports that parent
        // UnitBe in OnUpdateUIEvent. It is called here with default state info and layer 0.
        new hurtAnim().OnStateExit(hurt, default, 0);
        Assert.Same(unit, updated);
        Assert.Empty(EngineHost.Exceptions);
    }
}
