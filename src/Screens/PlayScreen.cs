/*
 * Runs one round of play. The constructor builds the background, an ascender pool, clouds, the
 * player and a ProjectileManager that appends fired shots to m_shots. Each Update spawns and moves
 * scenery, scores ascenders the player touches, kills the player on contact with a shot, and
 * advances the manager, god text, fade and trial timer. The visible screen rectangle around the
 * camera serves as the border for shots and angels. When the player drops below the screen bottom,
 * a black overlay fades in and a ScoreScreen is created with the score.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Renderer;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using GameComp;
using Microsoft.Xna.Framework.Graphics;

namespace Screens
{
    public class PlayScreen : Screen
    {
        /// <summary>
        /// Stays true until a check after 60 s finds the game is not a trial. From then on the
        /// check stops.
        /// </summary>
        bool m_bIsTrial = true;

        int m_iTrialTimer;
        // background
        SpriteInstance m_bg;
        /// <summary>
        /// Ascenders are recycled. Update takes them from the end of this pool and returns them
        /// once Destroyed, and 100 are made up front.
        /// </summary>
        List<Ascender> m_ascendersPool;
        List<Ascender> m_ascenders;
        // cloud
        List<Cloud> m_clouds;
        Player m_player;
        int m_iAscendTimer;

        SpriteInstance m_lightning1, m_lightning2, m_lightning3, m_lightning4;

        int m_cloudTimer;
        int m_iScore;

        List<GenericProjectile> m_shots;
        ProjectileManager m_projectileManager;

        GodText m_god;
        int m_iGodTextTimer;

        string m_scoreString;

        SpriteInstance m_fade;

        public PlayScreen()
            : base(false, false, false)
        {
            m_iTrialTimer = 0;
            m_scoreString = "0";
            // A full-screen black overlay that starts opaque. Update lowers its alpha by 4 per
            // second, so the round fades in over 0.25 s.
            m_fade = TextureContainer.GetSprite("images/whitesquare", SceneRenderer.GetCameraPosition(), 10000f);
            m_fade.Color = Color.Black;
            m_fade.SurfaceScale = SceneRenderer.GetScreenDim();
            m_fade.Alpha = 1.0f;

            // reset god text thinking
            m_god = null;
            // The first god text appears after 7 s of updates.
            m_iGodTextTimer = 7000;

            // BG lightning
            m_lightning1 = TextureContainer.GetSprite("images/whitesquare", SceneRenderer.GetCameraPosition(), 80);
            m_lightning1.Additive = true;

            m_lightning2 = TextureContainer.GetSprite("images/whitesquare", SceneRenderer.GetCameraPosition(), 99.5f);
            m_lightning2.Additive = true;
            
            m_lightning3 = TextureContainer.GetSprite("images/whitesquare", SceneRenderer.GetCameraPosition(), 98.5f);
            m_lightning4 = TextureContainer.GetSprite("images/whitesquare", SceneRenderer.GetCameraPosition(), 66.5f);

            m_lightning1.Alpha = 0;
            m_lightning2.Alpha = 0;
            m_lightning3.Alpha = 0;
            m_lightning4.Alpha = 0;


            m_bg = TextureContainer.GetSprite("images/spritesheet", new Rectangle(1014, 0, 2, 1024), default(Vector2), 1);
            m_bg.SurfaceScale = SceneRenderer.GetScreenDim();
            // create list of ascenders
            m_ascenders = new List<Ascender>();
            m_ascendersPool = new List<Ascender>();
            for(int i = 0; i < 100; i++)
                m_ascendersPool.Add(new Ascender(false));

            // create list of clouds
            m_clouds = new List<Cloud>();
            // create player
            m_player = new Player(true);

            m_iAscendTimer = 0;

            // reset cloud timer
            m_cloudTimer = 300;

            m_shots = new List<GenericProjectile>();
            Vector2 center = SceneRenderer.GetCameraPosition();
            Vector2 dim = SceneRenderer.GetScreenDim();
            // Builds the rectangle from the camera centre and screen size: camera (400,240) with
            // an 800 by 480 screen gives (0,0,800,480).
            m_projectileManager = new ProjectileManager(m_shots, new Rectangle((int)(center.X - dim.X / 2), (int)(center.Y - dim.Y / 2), (int)dim.X, (int)dim.Y), m_player);
            System.GC.Collect();
        }

        public override void Draw(TimeTracker gameTime)
        {
            // score
            SceneRenderer.DrawStringCentered(fonts.ONE, m_scoreString, SceneRenderer.GetCameraPosition() + new Vector2(0, 250), Color.Black, 2000);

            // flare
            m_lightning1.Draw(gameTime);
            m_lightning2.Draw(gameTime);
            m_lightning3.Draw(gameTime);
            m_lightning4.Draw(gameTime);

            m_bg.Position = SceneRenderer.GetCameraPosition();
            m_bg.Draw(gameTime);
            for (int i = 0; i < m_ascenders.Count; i++)
                m_ascenders[i].Draw(gameTime);
            // draw clouds
            for (int i = 0; i < m_clouds.Count; i++)
                m_clouds[i].Draw(gameTime);
            // draw player
            m_player.Draw(gameTime);

            m_projectileManager.Draw(gameTime);

            if (m_god != null)
                m_god.Draw(gameTime);
            // The overlay is skipped once transparent, and its alpha can dip slightly below zero.
            if (m_fade.Alpha > 0)
                m_fade.Draw(gameTime);
        }

        public override void Update(TimeTracker gameTime)
        {
            // Spawning here, like player input, happens only while the active menu index is
            // non-negative.
            if (ControlManager.ActiveMenuIndex >= 0)
            {
                // create ascenders
                m_iAscendTimer -= gameTime.ElapsedMilli;
                if (m_iAscendTimer < 0)
                {
                    m_iAscendTimer += (int)RandomGen.GetRand(500, 1500);
                    // Taking the last pool item and removing it from the end avoids shifting the
                    // list.
                    m_ascenders.Add(m_ascendersPool.Last());
                    m_ascenders.Last().Init(false);
                    m_ascendersPool.RemoveAt(m_ascendersPool.Count - 1);
                }
                // create clouds
                m_cloudTimer -= gameTime.ElapsedMilli;
                if (m_cloudTimer < 0)
                {
                    m_cloudTimer += (int)RandomGen.GetRand(100, 600);
                    m_clouds.Add(new Cloud());
                }
            }
            // update ascenders
            for (int i = m_ascenders.Count - 1; i >= 0; i--)
            {
                m_ascenders[i].Update(gameTime);
                Vector2 dist = m_player.Position - m_ascenders[i].Position;
                // IsOnFire marks an ascender as scored, so each counts once however long the
                // player stays within 40 units.
                if (dist.Length() < 40 && !m_ascenders[i].IsOnFire)
                {
                    m_ascenders[i].IsOnFire = true;
                    m_iScore++;
                    // The string is cached so ToString runs only when the score changes.
                    m_scoreString = m_iScore.ToString();
                }
                if (m_ascenders[i].Destroyed)
                {
                    m_ascendersPool.Add(m_ascenders[i]);
                    m_ascenders.RemoveAt(i);
                }
            }
            // update clouds
            for (int i = m_clouds.Count - 1; i >= 0; i--)
            {
                m_clouds[i].Update(gameTime);
                if (m_clouds[i].Disabled())
                    m_clouds.RemoveAt(i);
            }
            // update the shots
            for (int i = m_shots.Count - 1; i >= 0; i--)
            {
                m_shots[i].Update(gameTime);
                // Any shot within 20 units of the player kills it.
                if ((m_player.Position - m_shots[i].Position).Length() < 20)
                    m_player.Die();

                // Shots are updated before the manager, so a shot fired this frame first moves
                // next frame.
                if (m_shots[i].Destroy)
                    m_shots.RemoveAt(i);
            }
            // update player
            m_player.Update(gameTime);
            // update the projectile manager
            m_projectileManager.Update(gameTime);
            // god text
            m_iGodTextTimer -= gameTime.ElapsedMilli;
            if (m_iGodTextTimer < 0)
            {
                // Each new GodText replaces the previous one. After the first, they come every 6
                // to 20 s.
                m_god = new GodText(null);
                m_iGodTextTimer += (int)RandomGen.GetRand(6000, 20000);
            }
            if (m_god != null)
                m_god.Update(gameTime);
            // Below the bottom edge, alpha rises by 1 per second, so a clear screen reaches
            // ScoreScreen after about 1 s.
            if (m_player.Position.Y > SceneRenderer.GetCameraPosition().Y + SceneRenderer.GetScreenDim().Y / 2f)
            {
                m_fade.Alpha += gameTime.FractionOfSecond;
                if (m_fade.Alpha >= 1)
                    new ScoreScreen(m_iScore);
            }
            else if (m_fade.Alpha > 0)
                m_fade.Alpha -= gameTime.FractionOfSecond * 4;

            m_iTrialTimer += gameTime.ElapsedMilli;
            // Counts total time on this screen, so the trial check runs after 60 s of play.
            if (m_iTrialTimer > 60000 && m_bIsTrial)
            {
                if (Game1.IsTrial())
                {
                    // Pause game and show buy screen
                    new UpsellMenu();
                    return;
                }
                else
                    m_bIsTrial = false;
            }
        }

        public override void HandleInput(TimeTracker gameTime)
        {
            // Input reaches the player only with a non-negative active index, and Start on that
            // index opens the pause menu.
            if (ControlManager.ActiveMenuIndex >= 0)
                m_player.HandleInput(gameTime);
            // handle pause menu
            if (ControlManager.PressedStart(ControlManager.ActiveMenuIndex))
            {
                new PauseMenu();
            }
        }
    }
}
