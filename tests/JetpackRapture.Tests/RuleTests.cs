/*
 * Checks the rules that play relies on, one at a time: save bookkeeping, the projectile schedule
 * and shot motion, menu wrapping, input edges, screen stacking and figure animation. Most tests
 * build objects directly and call their Update with Time(ms) or the Step helper, so only that
 * object runs. The menu, input and screen tests still step whole frames through Play. Like the
 * play-through tests, they share the one game and start with Reset.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Xml.Serialization;
using GameComp;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Renderer;
using Screens;
using Xunit;
using static Play;

/// <summary>
/// The rules, branches and error paths that play rests on.
/// </summary>
[Collection("game")]
public class RuleTests
{
    /// <summary>
    /// A 200x200 square with its edges at -100 and 100, so shots placed near an edge cross it
    /// within one step.
    /// </summary>
    static readonly Rectangle Border = new Rectangle(-100, -100, 200, 200);

    /// <summary>
    /// Calls only the shot's own Update, with 16 ms per frame and no manager or collision check.
    /// </summary>
    static void Step(GenericProjectile shot, int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            shot.Update(Time(16));
        }
    }

    [Fact]
    public void SaveManager_KeepsTheFastestTimeCountsDeathsAndOnlyRaisesTheUnlockedLevel()
    {
        Reset();
        SaveManager.SetOptionsDefault();
        // -1 means no time is stored for a level. SetTime keeps the lower time: after 5000 then
        // 6000 the stored value is 5000, and 4000 replaces it.
        Assert.Equal(-1, SaveManager.GetTime(7));
        SaveManager.SetTime(7, 5000);
        SaveManager.SetTime(7, 6000);
        Assert.Equal(5000, SaveManager.GetTime(7));
        SaveManager.SetTime(7, 4000);
        Assert.Equal(4000, SaveManager.GetTime(7));
        SaveManager.SetDeath();
        Assert.Equal(1, SaveManager.NumDeaths);
        // Setting 2 after 5 leaves 5, so the unlocked level can only rise.
        SaveManager.UnlockedLevel = 5;
        SaveManager.UnlockedLevel = 2;
        Assert.Equal(5, SaveManager.UnlockedLevel);
    }

    [Fact]
    public void SaveManager_AFileOfAnotherVersionLoadsAsDefaults()
    {
        Reset();
        // Writes a file with SaveVersion 1 to the save path the manager reads. Loading it must
        // give defaults instead of its 900 ms times, 9 deaths and level 4, and saving must still
        // be allowed.
        optionSet old = new optionSet { SaveVersion = 1, LevelTimes = Enumerable.Repeat(900, 50).ToList(), Deaths = 9, UnlockedLevel = 4 };
        using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
        using (Stream file = store.OpenFile("JetpackRaptureSave.sav", FileMode.Create))
        {
            new XmlSerializer(typeof(optionSet)).Serialize(file, old);
        }
        SaveManager.LoadGlobalOptions();
        Frame();
        Assert.Equal(-1, SaveManager.GetTime(0));
        Assert.Equal(0, SaveManager.NumDeaths);
        Assert.Equal(0, SaveManager.UnlockedLevel);
        Assert.True(SaveManager.CanSave());
    }

    [Fact]
    public void SaveManager_AGamerWhoIsBackGetsANewDeviceAndOneWhoIsGoneCannotSaveToTheCachedDevice()
    {
        Reset();
        SaveManager.LoadGlobalOptions();
        Frame();
        Assert.Empty(Stack);
        // The save is requested while controller 2 is active, but controller 0 is active again
        // before the frame runs. The save then succeeds with no error screen.
        ControlManager.ActiveMenuIndex = 2;
        SaveManager.SaveGlobalOptions();
        ControlManager.ActiveMenuIndex = 0;
        Frame();
        Assert.True(SaveManager.CanSave());
        Assert.Empty(Stack);

        // With controller 2 still active when the frame runs, the save fails. Saving is then
        // blocked, one error screen opens and the failure is reported as displayed.
        ControlManager.ActiveMenuIndex = 2;
        SaveManager.SaveGlobalOptions();
        Frame();
        Assert.False(SaveManager.CanSave());
        Assert.IsType<GenericErrScreen>(Assert.Single(Stack));
        Assert.True(SaveManager.DisplayedSaveFailure());
    }

    [Fact]
    public void Projectiles_ShotTypesUnlockOnScheduleAndAngelsJoinAt50And130Seconds()
    {
        Reset();
        Player player = new Player(true);
        // Builds a fresh manager, advances it with a single Update of the given length and samples
        // 200 spawns' colours. Red must be absent at 24999 ms and present at 25000 ms, and
        // DeepPink likewise at 129999 and 130000 ms.
        Func<int, List<Color>> colorsAt = milliseconds =>
        {
            ProjectileManager charging = new ProjectileManager(new List<GenericProjectile>(), Border, player);
            charging.Update(Time(milliseconds));
            return Enumerable.Range(0, 200).Select(i => charging.SpawnRandom(Vector2.Zero, Vector2.UnitY).Color).ToList();
        };
        Assert.DoesNotContain(Color.Red, colorsAt(24999));
        Assert.Contains(Color.Red, colorsAt(25000));
        Assert.DoesNotContain(Color.DeepPink, colorsAt(129999));
        Assert.Contains(Color.DeepPink, colorsAt(130000));

        // One angel is present at exactly 50000 ms and two at 50001 ms. Adding 79998 ms gives
        // 129999 ms with still two angels, and 1 ms more reaches 130000 ms with three.
        ProjectileManager manager = new ProjectileManager(new List<GenericProjectile>(), Border, player);
        manager.Update(Time(50000));
        Assert.Single(Get<List<Angel>>(manager, "m_angels"));
        manager.Update(Time(1));
        Assert.Equal(2, Get<List<Angel>>(manager, "m_angels").Count);
        manager.Update(Time(79998));
        Assert.Equal(2, Get<List<Angel>>(manager, "m_angels").Count);
        manager.Update(Time(1));
        Assert.Equal(3, Get<List<Angel>>(manager, "m_angels").Count);
    }

    [Fact]
    public void Projectiles_SpawnPointsLieOnEveryEdgeOfTheBorder()
    {
        Reset();
        ProjectileManager manager = new ProjectileManager(new List<GenericProjectile>(), Border, new Player(true));
        // Across 200 spawn points, each of the four edges (x = -100, x = 100, y = -100, y = 100)
        // must appear at least once.
        List<Vector2> points = Enumerable.Range(0, 200).Select(i => manager.FindSpawnPoint(out Vector2 direction)).ToList();
        Assert.Contains(points, p => p.X == Border.Left);
        Assert.Contains(points, p => p.X == Border.Right);
        Assert.Contains(points, p => p.Y == Border.Top);
        Assert.Contains(points, p => p.Y == Border.Bottom);
    }

    [Fact]
    public void Projectiles_AChargingShotFiresAtThePlayerAfter900Milliseconds()
    {
        Reset();
        Player player = new Player(true);
        // The player sits below the origin. The shot spawned 8000 ms in must still be queued after
        // 850 ms and fired by 950 ms, keeping its colour and type.
        player.Position = new Vector2(0, 300);
        List<GenericProjectile> shots = new List<GenericProjectile>();
        ProjectileManager manager = new ProjectileManager(shots, new Rectangle(-640, -400, 1280, 800), player);
        manager.Update(Time(8000));
        GenericProjectile charging = manager.SpawnRandom(Vector2.Zero, Vector2.UnitX);

        manager.Update(Time(850));
        Assert.True(manager.IsQueued(charging));
        Assert.Empty(shots);
        manager.Update(Time(100));
        Assert.False(manager.IsQueued(charging));
        GenericProjectile fired = Assert.Single(shots);
        Assert.Equal(charging.Color, fired.Color);
        Assert.Equal(charging.GetType(), fired.GetType());
        // A cosine of at least about cos 0.8, minus 0.001 slack, means the shot flies within
        // roughly 0.8 radians of straight down, toward the player.
        Assert.True(Vector2.Dot(Vector2.Normalize(fired.Velocity), Vector2.UnitY) > Math.Cos(0.8) - 0.001);
    }

    [Fact]
    public void Shots_LeaveAtTheBorderOrBounceBackInside()
    {
        Reset();
        Player player = new Player(true);
        // In one 16 ms step at 600 per second, x = 95 would reach 104.6. The straight shot is
        // destroyed, the bounce shot is clamped to 100 with its X velocity flipped to -600, and
        // the gravity shot is clamped to y = 100 and heads upward.
        GenericProjectile straight = new StraightShot(new Vector2(95, 0), Vector2.UnitX, player, Border);
        GenericProjectile bounce = new BounceShotNoGrav(new Vector2(95, 0), Vector2.UnitX, player, Border);
        GenericProjectile falling = new BounceShotGrav(new Vector2(0, 99.9f), Vector2.UnitX, player, Border);
        Step(straight, 1);
        Step(bounce, 1);
        Step(falling, 1);
        Assert.True(straight.Destroy);
        Assert.False(bounce.Destroy);
        Assert.Equal(100f, bounce.Position.X);
        Assert.Equal(-600f, bounce.Velocity.X);
        Assert.Equal(100f, falling.Position.Y);
        Assert.True(falling.Velocity.Y < 0f);

        // 250 more steps, about 4 s, must destroy the bounce shot, so it does not bounce forever.
        Step(bounce, 250);
        Assert.True(bounce.Destroy);
    }

    [Fact]
    public void Shots_HomingTurnsTowardThePlayerUpTo800()
    {
        Reset();
        Player player = new Player(true);
        player.Position = Vector2.Zero;
        // Starts left of the player while moving up. After one step it already has positive X
        // velocity, and over 60 steps its speed never exceeds 800, allowing 0.01 of slack.
        GenericProjectile homing = new HomingChaser(new Vector2(-60, 0), -Vector2.UnitY, player, new Rectangle(-1000, -1000, 2000, 2000));
        Step(homing, 1);
        Assert.True(homing.Velocity.X > 0f);
        for (int i = 0; i < 60; i++)
        {
            Step(homing, 1);
            Assert.True(homing.Velocity.Length() <= 800.01f);
        }
    }

    [Fact]
    public void Shots_ShrapnelBurstsIntoARingInsideTheBorderAndTheBomberDropsSideShots()
    {
        Reset();
        Player player = new Player(true);
        List<GenericProjectile> shots = new List<GenericProjectile>();
        // Crossing the right edge bursts the shrapnel into 10 GravBullets, all placed at the
        // clamped point (100, 10). Their directions, rounded to whole degrees, must all differ.
        GenericProjectile shrapnel = new ShrapnelGrav(new Vector2(95, 10), Vector2.UnitX, player, Border, shots);
        Step(shrapnel, 1);
        Assert.Equal(10, shots.Count);
        Assert.All(shots, s => Assert.IsType<GravBullet>(s));
        Assert.All(shots, s => Assert.Equal(new Vector2(100, 10), s.Position));
        Assert.Equal(10, shots.Select(s => (int)Math.Round(Math.Atan2(s.Velocity.Y, s.Velocity.X) * 180 / Math.PI)).Distinct().Count());

        shots.Clear();
        // The instant version bursts on its first step even at the centre, into 10 straight shots.
        Step(new InstantShrapnelNoGrav(Vector2.Zero, Vector2.UnitX, player, Border, shots), 1);
        Assert.Equal(10, shots.Count);
        Assert.All(shots, s => Assert.IsType<StraightShot>(s));

        shots.Clear();
        // 21 steps (336 ms) drop nothing. The 22nd step (352 ms) drops two shots at right angles
        // to the bomber's path, with equal and opposite velocities.
        GenericProjectile bomber = new BomberShot(new Vector2(-90, 0), Vector2.UnitX, player, Border, shots);
        Step(bomber, 21);
        Assert.Empty(shots);
        Step(bomber, 1);
        Assert.Equal(2, shots.Count);
        Assert.All(shots, s => Assert.Equal(0f, Vector2.Dot(s.Velocity, bomber.Velocity), 3));
        Assert.Equal(Vector2.Zero, shots[0].Velocity + shots[1].Velocity);
    }

    [Fact]
    public void Shots_TheSharpChaserTurnsOnceTowardThePlayerAndTheChaserPausesBetweenDashes()
    {
        Reset();
        Player player = new Player(true);
        player.Position = Vector2.Zero;
        Rectangle wide = new Rectangle(-1000, -1000, 2000, 2000);
        // After 40 steps the sharp chaser moves straight down at 600 toward the player below its
        // path. After 30 more steps it still does, so it turns only once and then stops tracking.
        GenericProjectile sharp = new SharpChaser(new Vector2(-200, -50), Vector2.UnitX, player, wide);
        Step(sharp, 40);
        Assert.Equal(0f, sharp.Velocity.X, 3);
        Assert.Equal(600f, sharp.Velocity.Y, 3);
        Step(sharp, 30);
        Assert.Equal(600f, sharp.Velocity.Y, 3);

        // Starting above the player, the pausing chaser dashes down faster than 900 on its first
        // step. It is at rest after 35 more steps and dashing again 15 steps after that.
        GenericProjectile chaser = new ChasePause(new Vector2(0, -300), Vector2.UnitX, player, wide);
        Step(chaser, 1);
        Assert.True(chaser.Velocity.Y > 900f);
        Step(chaser, 35);
        Assert.Equal(Vector2.Zero, chaser.Velocity);
        Step(chaser, 15);
        Assert.True(chaser.Velocity.Length() > 900f);
    }

    [Fact]
    public void Menus_WrapAroundAndPurchaseLeavesThePauseMenuOnceTheGameIsFull()
    {
        Reset();
        PlayScreen play = new PlayScreen();
        // In trial mode six Downs wrap back to the first entry, so Enter resumes play.
        Press(Keys.Escape);
        for (int i = 0; i < 6; i++)
        {
            Press(Keys.Down);
        }
        Press(Keys.Enter);
        Assert.Same(play, Top);

        // With the game full, the purchase entry is gone. Up from the first entry wraps to index
        // 4, the last of five.
        Guide.IsTrialMode = false;
        PauseMenu pause = new PauseMenu();
        Frame();
        Press(Keys.Up);
        Assert.DoesNotContain("Purchase", Get<List<string>>(pause, "m_text"));
        Assert.Equal(4, Get<int>(pause, "m_iSelected"));

        Reset();
        new PlayScreen();
        // Two Downs from index 0 come back to 0, so the upsell has two entries. Up selects the
        // second, and Enter leaves only the title.
        UpsellMenu upsell = new UpsellMenu();
        Press(Keys.Down);
        Press(Keys.Down);
        Assert.Equal(0, Get<int>(upsell, "m_iSelected"));
        Press(Keys.Up);
        Press(Keys.Enter);
        Assert.IsType<TitleScreen>(Assert.Single(Stack));
    }

    [Fact]
    public void ScoreScreen_IgnoresAForTwoSecondsAndSendsOnlyForAGamerWhoMayMessage()
    {
        Reset();
        new PlayScreen();
        // Built directly with a score of 3, the score screen ignores Enter at 1.8 s.
        ScoreScreen score = new ScoreScreen(3);
        Run(1800);
        Press(Keys.Enter);
        Assert.Same(score, Top);

        // Controller 3 has no signed-in gamer, so X on pad 3 must print nothing. 300 ms later the
        // two seconds are up and Enter restarts play.
        ControlManager.ActiveMenuIndex = 3;
        Assert.False(Game1.CanSendMessageToFriend());
        Assert.Equal("", Printed(() => Frame(16, new KeyboardState(), new[] { new GamePadState(), new GamePadState(), new GamePadState(), Pad(Buttons.X) })));
        ControlManager.ActiveMenuIndex = 0;
        Run(300);
        Press(Keys.Enter);
        Assert.IsType<PlayScreen>(Assert.Single(Stack));
    }

    [Fact]
    public void Player_BouncesOffTheWallsAndBoostsHarderWhileFalling()
    {
        Reset();
        Player player = new Player(true);
        // Starting at x = 700 with an X velocity of 600, one 100 ms update is expected to put the
        // player at x = 512 with an X velocity of -(600 - 160) * 0.5 = -220.
        player.Position = new Vector2(700, 0);
        Set(player, "m_vVel", new Vector2(600, 0));
        player.Update(Time(100));
        Assert.Equal(512f, player.Position.X);
        Assert.Equal(-(600f - 160f) * 0.5f, Get<Vector2>(player, "m_vVel").X, 3);

        Set(player, "m_vVel", Vector2.Zero);
        // ControlManager is updated directly with Space held, without a frame. From rest, one 100
        // ms input step gives -2.4 * 240 + 120 = -456, and a second gives -456 - 240 + 120 = -576,
        // a weaker push once the player is rising.
        ControlManager.Update(new KeyboardState(Keys.Space), new GamePadState[4]);
        player.HandleInput(Time(100));
        Assert.Equal(-2.4f * 240f + 120f, Get<Vector2>(player, "m_vVel").Y, 3);
        player.HandleInput(Time(100));
        Assert.Equal(-2.4f * 240f + 120f - 240f + 120f, Get<Vector2>(player, "m_vVel").Y, 3);

        // With no key held, an upward velocity of -500 becomes -500 + 168 + 120 = -212 after 100
        // ms.
        Set(player, "m_vVel", new Vector2(0, -500));
        ControlManager.Update(new KeyboardState(), new GamePadState[4]);
        player.HandleInput(Time(100));
        Assert.Equal(-500f + 168f + 120f, Get<Vector2>(player, "m_vVel").Y, 3);
    }

    [Fact]
    public void Input_AHeldKeyPressesOnceAndOnlyTheActiveControllerDrivesTheMenus()
    {
        Reset();
        PlayScreen play = new PlayScreen();
        // Escape held over three frames must leave the pause menu open, so a held key acts only on
        // the frame it goes down.
        Frame(Keys.Escape);
        Frame(Keys.Escape);
        Frame(Keys.Escape);
        Assert.IsType<PauseMenu>(Top);
        Frame();

        // With controller 1 active, keyboard Escape is ignored, and only B on pad index 1 closes
        // the pause menu.
        ControlManager.ActiveMenuIndex = 1;
        Press(Keys.Escape);
        Assert.IsType<PauseMenu>(Top);
        Frame(16, new KeyboardState(), new[] { new GamePadState(), Pad(Buttons.B), new GamePadState(), new GamePadState() });
        Assert.Same(play, Top);

        Reset();
        new TitleScreen();
        // A shoulder button on pad index 2 at the title makes controller 2 the active one.
        Frame(16, new KeyboardState(), new[] { new GamePadState(), new GamePadState(), Pad(Buttons.LeftShoulder), new GamePadState() });
        Assert.Equal(2, ControlManager.ActiveMenuIndex);
    }

    [Fact]
    public void Screens_OnlyTheTopScreenRunsSoPlayStopsUnderAMenu()
    {
        Reset();
        PlayScreen play = new PlayScreen();
        Run(100);
        new PauseMenu();
        // Under the pause menu, play's trial timer must not advance during 500 ms.
        int trialTimer = Get<int>(play, "m_iTrialTimer");
        Run(500);
        Assert.Equal(trialTimer, Get<int>(play, "m_iTrialTimer"));

        // An error screen over the pause menu closes on Enter and hands control back to the pause
        // menu underneath.
        new GenericErrScreen(0, "message");
        Run(100);
        Press(Keys.Enter);
        Assert.IsType<PauseMenu>(Top);
    }

    [Fact]
    public void Bystanders_StrippedClothesFadeAwayAndAFallenBelieverIsDestroyedOnceItsGlowIsGone()
    {
        Reset();
        // After 400 ms some stripped parts remain, and by 600 ms every part slot is null.
        Outfit outfit = new Outfit(false, true);
        outfit.Strip();
        outfit.Update(Time(400));
        Assert.Contains(Get<List<SpriteInstance>>(outfit, "m_outfit"), part => part != null);
        outfit.Update(Time(200));
        Assert.All(Get<List<SpriteInstance>>(outfit, "m_outfit"), part => Assert.Null(part));

        // A believer moved to y = 450 survives 100 ms and is destroyed within 300 ms more.
        Ascender believer = new Ascender(false);
        believer.Update(Time(1000));
        believer.Position = new Vector2(0, 450);
        believer.Update(Time(100));
        Assert.False(believer.Destroyed);
        believer.Update(Time(300));
        Assert.True(believer.Destroyed);
    }

    [Fact]
    public void Believers_AReusedBelieverSpeaksAgainABurningOneFallsEvenClothedAndARebuiltFigureKeepsSixParts()
    {
        Reset();
        // Calling Init again on a used believer must show its text bubble again at 0.7 alpha, 100
        // ms after its reveal time.
        Ascender reused = new Ascender(false);
        reused.Update(Time(5000));
        reused.Init(false);
        reused.Update(Time(Get<int>(reused, "m_iRevealTime") + 100));
        Assert.Equal(0.7f, Get<SpriteInstance>(reused, "m_textBubble").Alpha);

        Ascender clothed = new Ascender(true);
        clothed.IsOnFire = true;
        // A clothed ascender set on fire must be destroyed within 100 frames of 16 ms, which is
        // 1.6 s.
        for (int i = 0; i < 100 && !clothed.Destroyed; i++)
        {
            clothed.Update(Time(16));
        }
        Assert.True(clothed.Destroyed);

        // Init on a built player outfit must leave six body parts and six shadows, not add to
        // them.
        Outfit player = new Outfit(true, false);
        player.Init();
        Assert.Equal(6, Get<List<SpriteInstance>>(player, "m_bodyParts").Count);
        Assert.Equal(6, Get<List<SpriteInstance>>(player, "m_shadows").Count);
    }
}
