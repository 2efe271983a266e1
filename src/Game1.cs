/*
 * Sets up the window at SceneRenderer's 1280 by 800 screen size, loads every resource and opens
 * the title screen. Each frame, Update reads the keyboard and all four gamepads and hands them to
 * UpdateFrame, which runs input, save options, screens, sound, music and particles in that order.
 * Draw hands over to DrawFrame, which clears the screen, lets screens and particles queue their
 * drawing, and then has SceneRenderer draw the queue.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GameComp;
using MusicPlayer;
using Renderer;
using Screens;

/// <summary>
/// The game: loads the content, starts on the title screen and runs the screen stack each frame.
/// </summary>
public class Game1 : Game
{
    /// <summary>
    /// Set in the constructor so that the static ExitGame can reach the running game.
    /// </summary>
    static Game1 m_game;
    GraphicsDeviceManager m_graphics;

    public Game1()
    {
        m_game = this;
        m_graphics = new GraphicsDeviceManager(this);
        // Render centres the camera on this same size, so the back buffer and the renderer stay in
        // step.
        m_graphics.PreferredBackBufferWidth = (int)SceneRenderer.GetScreenDim().X;
        m_graphics.PreferredBackBufferHeight = (int)SceneRenderer.GetScreenDim().Y;
        Content.RootDirectory = "Content";
        Window.Title = "Jetpack Rapture";
    }

    protected override void LoadContent()
    {
        // An absolute path, because the sound, texture and music loaders open files by path; only
        // the fonts go through Content.
        string contentRoot = Path.Combine(AppContext.BaseDirectory, Content.RootDirectory);
        SceneRenderer.Initialize(GraphicsDevice);
        TextureContainer.Initialize(GraphicsDevice, contentRoot);
        SoundManager.Initialize(contentRoot);
        Mp3MusicPlayer.Initialize(contentRoot);
        fonts.Load(Content);
        SaveManager.Init();
        // The Screen constructor pushes it onto ScreenStorage, so no reference is kept here.
        new TitleScreen();
    }

    protected override void Update(GameTime gameTime)
    {
        // A new array each frame matters: ControlManager keeps the old array as the previous
        // state, so one reused array would make this frame and the last the same and no press
        // would ever register.
        GamePadState[] pads = new GamePadState[4];
        for (int i = 0; i < pads.Length; i++)
        {
            pads[i] = GamePad.GetState(ControlManager.GetPlayerIndex(i));
        }
        UpdateFrame(new TimeTracker(gameTime), Keyboard.GetState(), pads);
        base.Update(gameTime);
    }

    /// <summary>
    /// One frame of play with the input read for it.
    /// </summary>
    public void UpdateFrame(TimeTracker time, KeyboardState keys, GamePadState[] pads)
    {
        // Runs first, so that everything below sees this frame's presses.
        ControlManager.Update(keys, pads);
        SaveManager.HandleSaveLoadOptions();
        ScreenStorage.Update(time);
        SoundManager.Update(time);
        Mp3MusicPlayer.Update(time);
        ParticleManager.Update(time);
    }

    protected override void Draw(GameTime gameTime)
    {
        DrawFrame(new TimeTracker(gameTime));
        base.Draw(gameTime);
    }

    public void DrawFrame(TimeTracker time)
    {
        GraphicsDevice.Clear(Color.Black);
        // Render sorts by depth with a stable sort, so at equal depth the screens end up beneath
        // the particles.
        ScreenStorage.Draw(time);
        ParticleManager.Draw(time);
        SceneRenderer.Render();
    }

    public static bool IsTrial()
    {
        return Guide.IsTrialMode;
    }

    public static void ShowPurchaseScreen(int controller)
    {
        Guide.ShowMarketplace(ControlManager.GetPlayerIndex(controller));
    }

    /// <summary>
    /// The active controller's gamer is signed in and may send messages.
    /// </summary>
    public static bool CanSendMessageToFriend()
    {
        SignedInGamer gamer = Gamer.SignedInGamers[ControlManager.GetPlayerIndex(ControlManager.ActiveMenuIndex)];
        return gamer != null && gamer.IsSignedInToLive;
    }

    public static void SendMessageToFriend(string text, bool invite)
    {
        Guide.ShowComposeMessage(ControlManager.GetPlayerIndex(ControlManager.ActiveMenuIndex), text, invite);
    }

    public static void ExitGame()
    {
        m_game.Exit();
    }
}
