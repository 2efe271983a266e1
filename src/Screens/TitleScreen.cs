/*
 * Runs the title sequence. Until any controller gives input, six ascenders hop beside the player
 * and god text periodically demands play. The first input claims that controller as
 * ActiveMenuIndex and starts the music. Each ascender then strips after its own delay, and after 5
 * s the player jets upward, speeding up. Once the player is above the camera centre a black
 * overlay fades in over 1 s, and at full opacity the screen pops itself and constructs a
 * PlayScreen and a ControlsScreen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Renderer;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using GameComp;

namespace Screens
{
    public class TitleScreen : Screen
    {

        SpriteInstance m_bg;
        List<Ascender> m_ascenders;
        List<Cloud> m_clouds;
        Player m_player;
        /// <summary>
        /// Per-ascender state is kept in parallel lists that share one index: strip delays, hop
        /// velocities and hop timers.
        /// </summary>
        int m_iAscendTimer = 0;
        SpriteInstance m_lightning1;
        SpriteInstance m_lightning2;
        SpriteInstance m_lightning3;
        SpriteInstance m_lightning4;


        int m_cloudTimer = 300;

        SpriteInstance m_floor;

        List<int> m_iAscenderTimers;

        Vector2 m_vel;

        int m_iTimer;

        SpriteInstance m_Fade;

        GodText m_god;


        int m_iGodAskTimer;

        GodText m_godAsks;

        List<Vector2> m_velocities;

        List<int> m_jumpTimers;

        public TitleScreen()
            : base(false, false,false)
        {
            MusicPlayer.Mp3MusicPlayer.Pause();

            // -1 means no controller is claimed yet; Draw, Update and HandleInput each branch on
            // whether this is negative.
            ControlManager.ActiveMenuIndex = -1;

            // The first prompt begins updating after 6000 ms; the next prompt is chosen once the
            // timer passes -5000.
            m_iGodAskTimer = 6000;

            m_godAsks = new GodText("PRESS A MORTAL");
            m_god = new GodText("RAPTURED!");

            // A full-screen black overlay at depth 10000, invisible until the player rises above
            // the camera centre.
            m_Fade = TextureContainer.GetSprite("images/whitesquare", SceneRenderer.GetCameraPosition(), 10000);
            m_Fade.Color = Color.Black;
            m_Fade.Alpha = 0f;
            m_Fade.SurfaceScale = SceneRenderer.GetScreenDim();

            m_vel = new Vector2();
            // Milliseconds from claiming a controller until the player launches.
            m_iTimer = 5000;

            m_floor = TextureContainer.GetSprite("images/spritesheet", new Rectangle(882, 13, 107, 78), new Vector2(), 3f);
            // Places the floor with half its height above the bottom of the screen, then stretches
            // it to the screen's full width.
            m_floor.Position = SceneRenderer.GetCameraPosition() + new Vector2(0,(SceneRenderer.GetScreenDim().Y / 2f) - (m_floor.SurfaceScale.Y / 2f));
            m_floor.SurfaceScale = new Vector2(SceneRenderer.GetScreenDim().X, m_floor.SurfaceScale.Y);

            m_lightning1 = TextureContainer.GetSprite("images/whitesquare", SceneRenderer.GetCameraPosition(), 80f);
            m_lightning1.Additive = true;
            m_lightning2 = TextureContainer.GetSprite("images/whitesquare", SceneRenderer.GetCameraPosition(), 99.5f);
            m_lightning2.Additive = true;
            m_lightning3 = TextureContainer.GetSprite("images/whitesquare", SceneRenderer.GetCameraPosition(), 98.5f);
            m_lightning4 = TextureContainer.GetSprite("images/whitesquare", SceneRenderer.GetCameraPosition(), 66.5f);

            m_lightning1.Alpha = 0f;
            m_lightning2.Alpha = 0f;
            m_lightning3.Alpha = 0f;
            m_lightning4.Alpha = 0f;

            m_bg = TextureContainer.GetSprite("images/spritesheet", new Rectangle(1014, 0, 2, 1024), new Vector2(), 1f);
            m_bg.SurfaceScale = SceneRenderer.GetScreenDim();

            m_ascenders = new List<Ascender>();
            m_clouds = new List<Cloud>();

            m_player = new Player(false);

            m_iAscendTimer = 0;
            m_cloudTimer = 300;

            m_iAscenderTimers = new List<int>();

            m_velocities = new List<Vector2>();
            m_jumpTimers = new List<int>();

            for (int i = 0; i < 6; i++)
            {
                m_ascenders.Add(new Ascender(true));
                // Each ascender gets a strip delay of 300 to 3000 ms and a first hop after 0 to
                // 3000 ms.
                m_iAscenderTimers.Add((int)RandomGen.GetRand(300,3000));

                m_velocities.Add(new Vector2());
                m_jumpTimers.Add((int)RandomGen.GetRand(0, 3000));

                bool done = true;
                // Re-rolls this ascender's X, within the screen less a 100 margin on each side,
                // until it is at least 80 from every earlier ascender and from the player. The
                // player is still at the camera, so its column is also kept clear.
                do
                {
                    done = true;
                    for (int h = 0; h < i; h++)
                    {
                        if (Math.Abs(m_ascenders[i].Position.X - m_ascenders[h].Position.X) < 80f)
                        {
                            done = false;
                        }
                    }

                    if (Math.Abs(m_ascenders[i].Position.X - m_player.Position.X) < 80f)
                    {
                        done = false;
                    }

                    if (!done)
                    {
                        m_ascenders[i].Position = new Vector2(SceneRenderer.GetCameraPosition().X + RandomGen.GetRand(-SceneRenderer.GetScreenDim().X / 2f + 100f, SceneRenderer.GetScreenDim().X / 2f - 100f), m_ascenders[i].Position.Y);
                    }
                }
                while (!done);
            }

            // Moves the player to the first ascender's height so they share one ground line.
            m_player.Position = new Vector2(SceneRenderer.GetCameraPosition().X, m_ascenders[0].Position.Y);
            
        }


        public override void Draw(TimeTracker gameTime)
        {
            if (ControlManager.ActiveMenuIndex < 0)
            {
                m_godAsks.Draw(gameTime);
            }
            m_god.Draw(gameTime);
            m_floor.Draw(gameTime);

            m_lightning1.Draw(gameTime);
            m_lightning2.Draw(gameTime);
            m_lightning3.Draw(gameTime);
            m_lightning4.Draw(gameTime);

            m_bg.Position = SceneRenderer.GetCameraPosition();
            m_bg.Draw(gameTime);

            for (int i = 0; i < m_ascenders.Count; i++)
            {
                m_ascenders[i].Draw(gameTime);
            }

            for (int i = 0; i < m_clouds.Count; i++)
            {
                m_clouds[i].Draw(gameTime);
            }

            m_player.Draw(gameTime);

            if (m_player.Position.Y < SceneRenderer.GetCameraPosition().Y)
            {
                m_Fade.Draw(gameTime);
            }
        }

        public override void  Update(TimeTracker gameTime)
        {
            if (m_player.Position.Y < SceneRenderer.GetCameraPosition().Y)
            {
                // The fade grows by 1 per second while the player is above the camera centre,
                // capped at 1, which is what ends the screen below.
                m_Fade.Alpha += gameTime.FractionOfSecond;
                m_Fade.Alpha = Math.Min(1f, m_Fade.Alpha);
            }

            for (int i = m_ascenders.Count - 1; i >= 0; i--)
            {
                m_velocities.Add(new Vector2());

                // When the hop timer runs out it is reset to 700 to 3000 ms, but a hop starts only
                // if the ascender is resting with zero vertical speed. Launch speed is 400 to 700
                // upward.
                m_jumpTimers[i] -= gameTime.ElapsedMilli;
                if (m_jumpTimers[i] < 0)
                {
                    m_jumpTimers[i] = (int)RandomGen.GetRand(700, 3000);
                    if (m_velocities[i].Y == 0f)
                    {
                        m_velocities[i] = new Vector2(0, -RandomGen.GetRand(400f, 700f));
                    }
                }

                // Gravity of 700 per second squared applies only to ascenders that are not Naked.
                if (!m_ascenders[i].Naked)
                {
                    m_velocities[i] += gameTime.FractionOfSecond * new Vector2(0, 700);
                }
                m_ascenders[i].Position += m_velocities[i] * gameTime.FractionOfSecond;

                // While the jets are off, the player's height is the ground line: any ascender
                // below it is set back onto it and stopped.
                if (!m_player.JetsOn && m_ascenders[i].Position.Y > m_player.Position.Y)
                {
                    m_ascenders[i].Position = new Vector2(m_ascenders[i].Position.X, m_player.Position.Y);
                    m_velocities[i] = new Vector2();
                }
                m_ascenders[i].Update(gameTime);
            }

            if (ControlManager.ActiveMenuIndex >= 0)
            {
                m_god.Update(gameTime);

                for (int i = 0; i < m_ascenders.Count; i++)
                {
                    // A strip delay that reaches zero strips the ascender once. Its hop timer is
                    // pushed to 100000 ms so it stops hopping, and its speed is cleared.
                    if (m_iAscenderTimers[i] > 0)
                    {
                        m_iAscenderTimers[i] -= gameTime.ElapsedMilli;

                        if (m_iAscenderTimers[i] <= 0)
                        {
                            m_ascenders[i].Strip();
                            m_jumpTimers[i] = 100000;
                            m_velocities[i] = new Vector2();
                        }
                    }
                }


                m_iTimer -= gameTime.ElapsedMilli;

                // After launch the upward speed grows by 150 per second, capped at 300; it reaches
                // the cap 2 s after launch. This moves the player directly, on top of
                // Player.Update.
                if (m_iTimer < 0)
                {
                    m_player.JetsOn = true;

                    m_vel.Y -= (gameTime.FractionOfSecond * 150f);

                    m_vel.Y = Math.Max(-300f, m_vel.Y);

                    m_player.Position += (gameTime.FractionOfSecond * m_vel);
                }

            }
            else
            {
                m_iGodAskTimer -= gameTime.ElapsedMilli;

                // Each prompt is shown from when the timer passes 0 until it passes -5000, 5 s in
                // all. The timer is then reset to 10 to 20 s, and one of ten messages is chosen
                // from the truncated GetRand(0, 10).
                if (m_iGodAskTimer < -5000)
                {
                    m_iGodAskTimer = (int)RandomGen.GetRand(10000,20000);
                    int i = (int)RandomGen.GetRand(0, 10);
                    switch (i)
                    {
                        case 0:
                            m_godAsks = new GodText("PLAY THE GAME!");
                            break;
                        case 1:
                            m_godAsks = new GodText("PRESS A, MORTAL");
                            break;
                        case 2:
                            m_godAsks = new GodText("I DEMAND PLAY");
                            break;
                        case 3:
                            m_godAsks = new GodText("WE NEEDS PLAYERS");
                            break;
                        case 4:
                            m_godAsks = new GodText("THE HOLY PRESS A");
                            break;
                        case 5:
                            m_godAsks = new GodText("I GIVE THIS GAME 10/10");
                            break;
                        case 6:
                            m_godAsks = new GodText("TAKE THE CONTROLLER");
                            break;
                        case 7:
                            m_godAsks = new GodText("I SEE YOU, COME PLAY!");
                            break;
                        case 8:
                            m_godAsks = new GodText("I SAY PLAY!");
                            break;
                        case 9:
                            m_godAsks = new GodText("I COMMAND YOU TO PLAY!");
                            break;
                        default:
                            break;
                    }
                }

                if (m_iGodAskTimer < 0)
                {
                    m_godAsks.Update(gameTime);
                }
            }

            m_player.Update(gameTime);

            // Runs only once the fade reaches exactly 1, that is 1 s after the player passes the
            // camera centre.
            if (m_Fade.Alpha == 1f)
            {
                ScreenStorage.PopScreen("");
                new PlayScreen();
                new ControlsScreen();
            }
        }

        public override void HandleInput(TimeTracker gameTime)
        {
            // Once a controller is claimed, input is ignored here; the launch then runs on timers
            // alone.
            if (ControlManager.ActiveMenuIndex >= 0)
            {
                return;
            }

            if (ControlManager.DetectInput() >= 0)
            {
                // The controller that gave input becomes the active one for the rest of the game.
                ControlManager.ActiveMenuIndex = ControlManager.DetectInput();

                List<string> songs = new List<string>();
                songs.Add("incompetech/Virtutes Vocis");
                songs.Add("incompetech/Virtutes Instrumenti");

                MusicPlayer.Mp3MusicPlayer.Initialize(songs, true, true);
            }
        }
    }
}
