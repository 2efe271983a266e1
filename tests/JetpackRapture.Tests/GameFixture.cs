using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Screens;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One real Game1 for all tests: its first frame loads the content and opens the title screen.
/// </summary>
public class GameFixture : IDisposable
{
    public static Game1 Game;
    public static Screen FirstScreen;

    public GameFixture()
    {
        Game = new Game1();
        Game.RunOneFrame();
        FirstScreen = Play.Top;
    }

    public void Dispose()
    {
        Game.Dispose();
    }
}

[CollectionDefinition("game")]
public class GameCollection : ICollectionFixture<GameFixture>
{
}

/// <summary>
/// Steps the game the way Game1 does each frame, with the input a test hands it.
/// </summary>
public static class Play
{
    const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

    public static void Frame(params Keys[] keys)
    {
        Frame(16, keys);
    }

    public static void Frame(int milliseconds, params Keys[] keys)
    {
        Frame(milliseconds, new KeyboardState(keys), new GamePadState[4]);
    }

    public static void Frame(int milliseconds, KeyboardState keys, GamePadState[] pads)
    {
        TimeTracker time = Time(milliseconds);
        FrameworkDispatcher.Update();
        GameFixture.Game.UpdateFrame(time, keys, pads);
        GameFixture.Game.DrawFrame(time);
    }

    /// <summary>
    /// Frames of 16 ms, for the given time or until the condition holds.
    /// </summary>
    public static void Run(int milliseconds, Func<bool> until = null)
    {
        for (int elapsed = 0; elapsed < milliseconds && (until == null || !until()); elapsed += 16)
        {
            Frame();
        }
    }

    /// <summary>
    /// The key goes down for one frame and up the next.
    /// </summary>
    public static void Press(params Keys[] keys)
    {
        Frame(keys);
        Frame();
    }

    public static GamePadState Pad(params Buttons[] buttons)
    {
        return new GamePadState(new GamePadThumbSticks(), new GamePadTriggers(), new GamePadButtons(buttons.Aggregate((Buttons)0, (all, b) => all | b)), new GamePadDPad());
    }

    public static TimeTracker Time(int milliseconds)
    {
        return new TimeTracker(new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(milliseconds)));
    }

    public static List<Screen> Stack
    {
        get { return (List<Screen>)typeof(ScreenStorage).GetField("m_screens", Private).GetValue(null); }
    }

    public static Screen Top
    {
        get { return Stack.Last(); }
    }

    static FieldInfo FieldOf(Type type, string name)
    {
        return type.GetField(name, Private) ?? FieldOf(type.BaseType, name);
    }

    public static T Get<T>(object owner, string field)
    {
        return (T)FieldOf(owner.GetType(), field).GetValue(owner);
    }

    public static void Set(object owner, string field, object value)
    {
        FieldOf(owner.GetType(), field).SetValue(owner, value);
    }

    /// <summary>
    /// No screens, no keys held, controller 0 active, a trial, and a fresh save state.
    /// </summary>
    public static void Reset()
    {
        while (Stack.Count > 0)
        {
            ScreenStorage.PopScreen();
        }
        Frame();
        Frame();
        ControlManager.ActiveMenuIndex = 0;
        Guide.IsTrialMode = true;
        SaveManager.Init();
    }

    /// <summary>
    /// What the code prints while the action runs.
    /// </summary>
    public static string Printed(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter printed = new StringWriter();
        Console.SetOut(printed);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return printed.ToString();
    }
}
