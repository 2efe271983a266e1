/*
 * Plays the real game through its screens from start to finish, stepping whole frames with chosen
 * keyboard and gamepad input through the Play helpers and reading private fields by reflection to
 * check the outcome. Every test shares the one Game1 from the "game" collection fixture and runs
 * serially, so each begins with Reset to empty the screen stack, release keys, make controller 0
 * active, restore trial mode and reinitialise saving. After that, the tests treat a newly
 * constructed screen as landing on top of the stack.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GameComp;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Renderer;
using Screens;
using Xunit;
using static Play;

/// <summary>
/// One test for each thing the game does, played through its screens.
/// </summary>
[Collection("game")]
public class PlayThroughTests
{
    [Fact]
    public void Start_OpensTheTitleWithSixHoppingBystandersAndTheGodsPleas()
    {
        // FirstScreen was captured right after the fixture's first frame, so this checks what
        // Game1 itself opens. Later Resets in this collection may already have popped that screen.
        Assert.IsType<TitleScreen>(GameFixture.FirstScreen);
        Assert.Equal(1280, GameFixture.Game.GraphicsDevice.PresentationParameters.BackBufferWidth);
        Assert.Equal(800, GameFixture.Game.GraphicsDevice.PresentationParameters.BackBufferHeight);

        // A fresh TitleScreen is built because the fixture's title may be gone by the time this
        // test runs.
        Reset();
        TitleScreen title = new TitleScreen();
        List<Ascender> bystanders = Get<List<Ascender>>(title, "m_ascenders");
        Assert.Equal(6, bystanders.Count);
        GodText plea = Get<GodText>(title, "m_godAsks");
        Assert.Equal("PRESS A MORTAL", Get<string>(plea, "m_text"));

        // Each bystander's starting Y is recorded, and any frame where any Y differs sets hopped.
        // One vertical move by one bystander within 3.1 s (about 194 frames of 16 ms) is enough to
        // pass.
        List<float> ground = bystanders.Select(b => b.Position.Y).ToList();
        bool hopped = false;
        for (int elapsed = 0; elapsed < 3100; elapsed += 16)
        {
            Frame();
            hopped |= !bystanders.Select(b => b.Position.Y).SequenceEqual(ground);
        }
        Assert.True(hopped);

        // After 3.5 s more the plea's sprite must have faded in above zero alpha. After a further
        // 5 s the title must hold a different GodText in m_godAsks while staying on top itself.
        Run(3500);
        Assert.True(Get<SpriteInstance>(plea, "m_spr").Alpha > 0f);
        Run(5000);
        Assert.NotSame(plea, Get<GodText>(title, "m_godAsks"));
        Assert.Same(title, Top);
    }

    [Fact]
    public void LiftOff_AnyKeyPicksTheControllerStartsTheMusicAndOpensPlayUnderControls()
    {
        Reset();
        TitleScreen title = new TitleScreen();
        // Reset left ActiveMenuIndex at 0, so building the TitleScreen is what puts it back to -1.
        // A keyboard press then selects controller 0.
        Assert.Equal(-1, ControlManager.ActiveMenuIndex);

        Press(Keys.Q);
        Assert.Equal(0, ControlManager.ActiveMenuIndex);
        Assert.Equal(MediaState.Playing, MediaPlayer.State);

        List<Ascender> bystanders = Get<List<Ascender>>(title, "m_ascenders");
        // After 3.1 s every bystander is expected to be Naked and the title's player to have its
        // jets off.
        Run(3100);
        Assert.All(bystanders, b => Assert.True(b.Naked));
        Assert.False(Get<Player>(title, "m_player").JetsOn);

        // Runs for up to 15 s but stops as soon as the title leaves the top. The stack is then
        // listed bottom to top, with the controls screen over play.
        Run(15000, () => Top != title);
        Assert.Equal(new[] { typeof(PlayScreen), typeof(ControlsScreen) }, Stack.Select(s => s.GetType()));
    }

    [Fact]
    public void Controls_ClosesOnAnyInputAndOpensFromThePauseMenu()
    {
        Reset();
        PlayScreen play = new PlayScreen();
        new ControlsScreen();
        Run(500);
        Assert.IsType<ControlsScreen>(Top);
        // Y arrives only on pad index 2 while controller 0 is active, yet it still closes the
        // controls screen.
        Frame(16, new KeyboardState(), new[] { new GamePadState(), new GamePadState(), Pad(Buttons.Y), new GamePadState() });
        Assert.Same(play, Top);

        // Escape opens pause at its first entry and two Downs reach the third entry, which opens
        // controls. Right then closes controls and the pause menu shows again.
        Press(Keys.Escape);
        Press(Keys.Down);
        Press(Keys.Down);
        Press(Keys.Enter);
        Assert.IsType<ControlsScreen>(Top);
        Press(Keys.Right);
        Assert.IsType<PauseMenu>(Top);
    }

    [Fact]
    public void Play_TouchingAnAscenderSetsItOnFireAndScoresOnce()
    {
        Reset();
        PlayScreen play = new PlayScreen();
        Player player = Get<Player>(play, "m_player");
        List<Ascender> ascenders = Get<List<Ascender>>(play, "m_ascenders");
        // 7.1 s of play gives time for ascenders, clouds and the god text to appear.
        Run(7100);
        Assert.NotEmpty(ascenders);
        Assert.NotEmpty(Get<List<Cloud>>(play, "m_clouds"));
        Assert.NotNull(Get<GodText>(play, "m_god"));

        // Moves the player onto an ascender that is not yet burning, so one frame should ignite
        // it. The score is only required to reach at least 1, not to equal it.
        Ascender touched = ascenders.First(a => !a.IsOnFire);
        player.Position = touched.Position;
        Frame();
        Assert.True(touched.IsOnFire);
        int score = Get<int>(play, "m_iScore");
        Assert.True(score >= 1);
        // 100 ms of further contact must leave the score unchanged, and the displayed string must
        // match the int.
        Run(100);
        Assert.Equal(score, Get<int>(play, "m_iScore"));
        Assert.Equal(score.ToString(), Get<string>(play, "m_scoreString"));

        float x = player.Position.X;
        for (int i = 0; i < 10; i++)
        {
            Frame(Keys.Left);
        }
        Assert.True(player.Position.X < x);
    }

    [Fact]
    public void AngelsAndShots_AngelsFlyInAndFireTheFirstShotTypesThenAHitKillsThePlayer()
    {
        Reset();
        PlayScreen play = new PlayScreen();
        ProjectileManager manager = Get<ProjectileManager>(play, "m_projectileManager");
        List<GenericProjectile> shots = Get<List<GenericProjectile>>(play, "m_shots");
        Player player = Get<Player>(play, "m_player");

        // No shots should exist after 10 s, yet one angel already does. The run then waits up to
        // 1.2 s for the first shot, and each shot's type is recognised by its colour among the
        // three allowed.
        Run(10000);
        Assert.Empty(shots);
        Assert.Single(Get<List<Angel>>(manager, "m_angels"));
        Run(1200, () => shots.Count > 0);
        Assert.NotEmpty(shots);
        Color[] firstTypes = { Color.Blue, new Color(Color.Blue.R, Color.Blue.G, Color.Blue.B - 1), Color.DarkBlue };
        Assert.All(shots, shot => Assert.Contains(shot.Color, firstTypes));

        // A straight shot placed on the player inside the full 1280x800 border kills it in one
        // frame. Over the next 500 ms the music volume drops and the outfit tilts.
        shots.Add(new StraightShot(player.Position, new Vector2(1, 0), player, new Rectangle(-640, -400, 1280, 800)));
        Frame();
        Assert.True(Get<bool>(player, "m_bDead"));
        float volume = MediaPlayer.Volume;
        Run(500);
        Assert.True(MediaPlayer.Volume < volume);
        Assert.NotEqual(0f, Get<Outfit>(player, "m_outfit").Rotation);
    }

    [Fact]
    public void ScoreScreen_OpensAfterTheFallThenXSendsTheScoreAndARestarts()
    {
        Reset();
        PlayScreen play = new PlayScreen();
        // Kills the player directly, then waits up to 10 s for play to leave the top. The score
        // screen's second text line must include the points, and it shows points + 1 outfits.
        Get<Player>(play, "m_player").Die();
        Run(10000, () => Top != play);
        ScoreScreen score = Assert.IsType<ScoreScreen>(Top);
        int points = Get<int>(play, "m_iScore");
        Assert.Contains(points.ToString(), Get<List<string>>(score, "m_Text")[1]);
        Assert.Equal(points + 1, Get<List<Outfit>>(score, "m_outfits").Count);

        // Guide.ShowComposeMessage writes to the console, so the sent text is checked in the
        // captured output.
        string sent = Printed(() => Press(Keys.X));
        Assert.Contains(Get<string>(score, "m_sendText"), sent);

        // The 2.1 s wait passes the score screen's two-second block on A. Space then leaves one
        // new PlayScreen as the only screen.
        Run(2100);
        Press(Keys.Space);
        Assert.IsType<PlayScreen>(Top);
        Assert.NotSame(play, Top);
        Assert.Single(Stack);
    }

    [Fact]
    public void PauseMenu_OpensOnStartAndResumesOrReturnsToTheTitle()
    {
        Reset();
        PlayScreen play = new PlayScreen();
        // Back closes the pause menu. Enter on the first entry resumes, and Enter one entry down
        // leaves only a TitleScreen on the stack.
        Press(Keys.Escape);
        Assert.IsType<PauseMenu>(Top);
        Press(Keys.Back);
        Assert.Same(play, Top);

        Press(Keys.Escape);
        Press(Keys.Enter);
        Assert.Same(play, Top);

        Press(Keys.Escape);
        Press(Keys.Down);
        Press(Keys.Enter);
        Assert.IsType<TitleScreen>(Assert.Single(Stack));
    }

    [Fact]
    public void Credits_OpenFromThePauseMenuAndCloseOnA()
    {
        Reset();
        new PlayScreen();
        Press(Keys.Escape);
        // Three Downs from the first pause entry select credits. Space closes the credits and
        // returns to the pause menu.
        Press(Keys.Down);
        Press(Keys.Down);
        Press(Keys.Down);
        Press(Keys.Enter);
        Assert.IsType<CreditsScreen>(Top);
        Press(Keys.Space);
        Assert.IsType<PauseMenu>(Top);
    }

    [Fact]
    public void TrialLimit_AfterAMinuteOfPlayTheUpsellOpensAndLeavesOnceTheGameIsFull()
    {
        Reset();
        PlayScreen play = new PlayScreen();
        // A single 59 s frame stays under the trial limit. The next 1.5 s frame brings the total
        // to 60.5 s and opens the upsell, which stays open while trial mode lasts.
        Frame(59000);
        Assert.Same(play, Top);
        Frame(1500);
        Assert.IsType<UpsellMenu>(Top);
        Run(500);
        Assert.IsType<UpsellMenu>(Top);

        // Once trial mode ends, the next frame removes the upsell, and the frame after that does
        // not bring it back.
        Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode = false;
        Frame();
        Assert.Same(play, Top);
        Frame();
        Assert.Same(play, Top);
    }

    [Fact]
    public void Purchase_OffersTheGameFromBothMenusAndTheGameStaysATrial()
    {
        Reset();
        new PlayScreen();
        new UpsellMenu();
        // Enter on the upsell's first entry prints the marketplace offer for PlayerIndex One. The
        // Guide never clears trial mode, so the game and the menu both stay as they were.
        Assert.Contains("One", Printed(() => Press(Keys.Enter)));
        Assert.True(Game1.IsTrial());
        Assert.IsType<UpsellMenu>(Top);

        // After popping the upsell, two Ups from the pause menu's first entry wrap round to the
        // purchase entry.
        ScreenStorage.PopScreen();
        Press(Keys.Escape);
        Press(Keys.Up);
        Press(Keys.Up);
        Assert.Contains("One", Printed(() => Press(Keys.Enter)));
        Assert.True(Game1.IsTrial());
        Assert.IsType<PauseMenu>(Top);
    }

    [Fact]
    public void Exit_ThePauseMenusExitEndsTheGame()
    {
        Reset();
        new PlayScreen();
        Press(Keys.Escape);
        Press(Keys.Up);
        // _shouldExit is a private field of MonoGame's Game. It is set back to false afterwards so
        // the shared Game1 carries on for the later tests.
        FieldInfo shouldExit = typeof(Game).GetField("_shouldExit", BindingFlags.NonPublic | BindingFlags.Instance);
        Press(Keys.Enter);
        Assert.True((bool)shouldExit.GetValue(GameFixture.Game));
        shouldExit.SetValue(GameFixture.Game, false);
    }

    [Fact]
    public void SaveAndLoad_ProgressComesBackFromTheSaveFileAndAGamerlessControllerIsToldOnce()
    {
        Reset();
        // A load completes only during a frame, so Frame follows it. IsSaving is true straight
        // after the save call and false once the next frame has run.
        SaveManager.LoadGlobalOptions();
        Frame();
        SaveManager.SetOptionsDefault();
        SaveManager.SetTime(4, 12345);
        SaveManager.SetDeath();
        SaveManager.SetDeath();
        SaveManager.UnlockedLevel = 3;
        SaveManager.SaveGlobalOptions();
        Assert.True(SaveManager.IsSaving());
        Frame();
        Assert.False(SaveManager.IsSaving());

        // After Init wipes the values in memory, reloading brings back 12345 ms for level 4, two
        // deaths and level 3, with no error screen.
        SaveManager.Init();
        SaveManager.LoadGlobalOptions();
        Frame();
        Assert.Equal(12345, SaveManager.GetTime(4));
        Assert.Equal(2, SaveManager.NumDeaths);
        Assert.Equal(3, SaveManager.UnlockedLevel);
        Assert.Empty(Stack);

        // SignedInGamers holds only PlayerIndex.One, so controller index 1 has no gamer. Loading
        // then shows one error screen and blocks saving.
        ControlManager.ActiveMenuIndex = 1;
        SaveManager.Init();
        SaveManager.LoadGlobalOptions();
        Frame();
        Assert.IsType<GenericErrScreen>(Assert.Single(Stack));
        Assert.False(SaveManager.CanSave());
        // A second failed save must not stack another error screen.
        SaveManager.SaveGlobalOptions();
        Frame();
        Assert.Single(Stack);

        // Enter on the keyboard counts as controller 0 and is ignored. Only A on pad index 1, the
        // active controller, closes the error.
        Press(Keys.Enter);
        Assert.Single(Stack);
        Frame(16, new KeyboardState(), new[] { new GamePadState(), Pad(Buttons.A), new GamePadState(), new GamePadState() });
        Assert.Empty(Stack);
    }
}
