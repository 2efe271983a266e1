/*
 * Builds the end-of-run screen: one of three randomly chosen summaries of the score, plus a crowd
 * of score + 1 outfits. The outfits spin and are pulled toward the centre of the view. The
 * constructor picks the text and sets up panels and figures. Update moves the figures by keeping a
 * velocity and a spin rate per outfit in parallel lists indexed alike. HandleInput restarts play
 * after a short delay, or sends the shareable message when the platform allows it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Renderer;
using MusicPlayer;

namespace Screens
{
    public class ScoreScreen : Screen
    {
        SpriteInstance m_backdrop;
        List<GameComp.Outfit> m_outfits;
        /// <summary>
        /// Parallel to m_outfits. Entry i is the current velocity of outfit i.
        /// </summary>
        List<Vector2> m_velocities;
        /// <summary>
        /// Parallel to m_outfits. Entry i is a fixed spin rate in radians per second.
        /// </summary>
        List<float> m_rotations;
        SpriteInstance m_textPanel;
        SpriteInstance m_promptPanel;
        /// <summary>
        /// Milliseconds since the screen opened. It starts at zero and gates the restart input.
        /// </summary>
        int m_iTimer;
        List<string> m_Text;
        /// <summary>
        /// The longer message sent to a friend, built alongside the on-screen lines from the same
        /// variant.
        /// </summary>
        string m_sendText;

        public ScoreScreen(int score)
            : base(false, false, false)
        {
            m_Text = new List<string>();
            // Each case fills three display lines and a matching send message with the score
            // inserted.
            switch (RandomGen.GetRandInt(0, 3))
            {
                case 0 :
                    m_Text.Add("You didn't join the ascention");
                    m_Text.Add("You burned " + score + " ascenders before");
                    m_Text.Add("succumbing to your mortality");
                    m_sendText = "I didn't join the ascention, but I burned " + score + " ascenders"
                        + " before succumbing to my mortality in Jetpack Rapture on XBox Live Indie Games."
                        + " Think you can beat that?";
                    break;
                case 1 :
                    m_Text.Add("You were left behind");
                    m_Text.Add("You delayed " + score + " pure spirits");
                    m_Text.Add("before your mind and body gave in");
                    m_sendText = "I was left behind, but I delayed " + score + " pure spirits"
                        + " before my mind and body gave way in Jetpack Rapture on XBox Live Indie Games."
                        + " Think you can beat that?";
                    break;
                case 2 :
                    m_Text.Add("You'll never be free");
                    m_Text.Add("You climbed over " + score + " of the free");
                    m_Text.Add("trying deftly to escape your fate");
                    m_sendText = "I climbed over " + score + " free spirits trying deftly to escape my fate"
                        + " in Jetpack Rapture on XBox Live Indie Games."
                        + " Think you can beat that?";
                    break;
            }
            m_backdrop = TextureContainer.GetSprite("images/whitesquare", SceneRenderer.GetCameraPosition(), 1f);
            m_backdrop.SurfaceScale = SceneRenderer.GetScreenDim();
            m_backdrop.Alpha = 1f;
            // Two half-transparent black panels sit behind the summary text and behind the
            // prompts.
            m_textPanel = TextureContainer.GetSprite("images/whitesquare", SceneRenderer.GetCameraPosition() + new Vector2(0f, -160f), 10000f);
            m_textPanel.SurfaceScale = new Vector2(800f, 250f);
            m_textPanel.Alpha = .5f;
            m_textPanel.Color = Color.Black;
            m_promptPanel = TextureContainer.GetSprite("images/whitesquare", SceneRenderer.GetCameraPosition() + new Vector2(0f, 230f), 10000f);
            m_promptPanel.SurfaceScale = new Vector2(500f, 150f);
            m_promptPanel.Alpha = .5f;
            m_promptPanel.Color = Color.Black;

            // Picks one index among the score + 1 outfits. That outfit is built with its first
            // flag set.
            int iWinner = (int)RandomGen.GetRand(0f, score + 1);

            m_velocities = new List<Vector2>();
            m_rotations = new List<float>();
            m_outfits = new List<GameComp.Outfit>();
            for (int i = 0; i < score + 1; i++)
            {
                m_outfits.Add(new GameComp.Outfit(i == iWinner, false));
                // Lays the outfits out in rows of 7, spaced 100 apart from (−300, −100). For
                // example, i = 9 goes to column 2, row 1, at (−100, 0) from the camera.
                m_outfits.Last().Position = SceneRenderer.GetCameraPosition() + new Vector2(-300 + i % 7 * 100, -100 + i / 7 * 100);

                // A score of 34 or more means at least 35 outfits and 5 rows, so the whole grid is
                // raised by 200 to keep it on screen.
                if (score >= 34)
                {
                    m_outfits.Last().Position -= new Vector2(0f, 200f);
                }
                m_velocities.Add(new Vector2());
                m_rotations.Add(RandomGen.GetRand(-MathHelper.Pi, MathHelper.Pi));
            }
        }

        public override void Draw(TimeTracker gameTime)
        {
            m_backdrop.Draw(gameTime);
            m_textPanel.Draw(gameTime);
            m_promptPanel.Draw(gameTime);
            // Outfits are drawn after the backdrop and panels, and the text is drawn last.
            for (int i = 0; i < m_outfits.Count; i++)
                m_outfits[i].Draw(gameTime);

            // Summary lines sit at 220, 150 and 80 units above the camera position.
            for (int i = 0; i < m_Text.Count; i++)
            {
                SceneRenderer.DrawStringCentered(fonts.testOut
                    , m_Text[i], SceneRenderer.GetCameraPosition() - new Vector2(0f, 220 - i * 70)
                    , Color.Black, 100f);
            }
            SceneRenderer.DrawStringCentered(fonts.testOut,
                "Press A to Restart", SceneRenderer.GetCameraPosition() - new Vector2(0f, -200f),
                Color.Black, 100f);
            if (Game1.CanSendMessageToFriend())
                SceneRenderer.DrawStringCentered(fonts.testOut,
                "X to Send Score", SceneRenderer.GetCameraPosition() - new Vector2(0f, -260f),
                Color.Black, 100f);
        }

        public override void HandleInput(TimeTracker gameTime)
        {
            // Presses during the first 2000 ms are ignored. After that, the restart replaces the
            // music playlist, pops this screen and the one beneath it, and then creates a new
            // PlayScreen.
            if (m_iTimer > 2000 && ControlManager.PressedActivate(ControlManager.ActiveMenuIndex))
            {
                List<string> tracks = new List<string>();
                tracks.Add("incompetech/Virtutes Vocis");
                tracks.Add("incompetech/Virtutes Instrumenti");

                Mp3MusicPlayer.Initialize(tracks, true, true);
                Screens.ScreenStorage.PopScreen("");
                Screens.ScreenStorage.PopScreen("");
                new Screens.PlayScreen();
            }
            if (ControlManager.PressedButton(ControlManager.ActiveMenuIndex, Buttons.X)
                && Game1.CanSendMessageToFriend())
            {
                // Can be sent repeatedly, once per X press, while sending is allowed.
                Game1.SendMessageToFriend(m_sendText, false);
            }

        }

        public override void Update(TimeTracker gameTime)
        {
            m_iTimer += gameTime.ElapsedMilli;
            for (int i = 0; i < m_outfits.Count; i++)
            {
                Vector2 toCamera = SceneRenderer.GetCameraPosition() - m_outfits[i].Position;
                // Skips the pull when an outfit sits exactly at the camera position, because
                // normalising a zero vector has no direction.
                if (toCamera != Vector2.Zero)
                    m_velocities[i] += gameTime.FractionOfSecond * 700f * Vector2.Normalize(toCamera);
                m_outfits[i].Position += m_velocities[i] * gameTime.FractionOfSecond;
                m_outfits[i].Rotation += m_rotations[i] * gameTime.FractionOfSecond;
                m_outfits[i].Update(gameTime);
            }
        }
    }
}
