/*
 * Shows one on-screen taunt as a text panel that fades in, shakes near the top of the view and
 * fades out again. Text is either passed in or chosen at random from a shared pool. The pool and
 * the list of recently used picks are static, so every instance draws from and updates the same
 * history. Update advances the timer and alpha, and Draw reads both each frame, so Update must run
 * for the panel to appear or fade.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Renderer;

namespace GameComp
{
    public class GodText
    {
        String m_text;
        SpriteInstance m_spr;
        int m_iTimer;
        /// <summary>
        /// Filled once, by the first constructor call, and shared by all later instances.
        /// </summary>
        static List<string> m_possibleText;
        /// <summary>
        /// Indices of recent picks, oldest first, that a random pick must avoid.
        /// </summary>
        static List<int> m_usedTextInd;

        public GodText(String s)
        {
            if (m_possibleText == null)
            {
                m_possibleText = new List<string>();
                m_possibleText.Add("STOP THE SINNER!");
                m_possibleText.Add("YOU'RE A BAD PERSON!");
                m_possibleText.Add("ANGELS, ATTACK!");
                m_possibleText.Add("YOU TOUCHED YOUR SIN-SPOT!");
                m_possibleText.Add("I HATE YOU!");
                m_possibleText.Add("BURN SINNER, BURN!");
                m_possibleText.Add("YOU'RE UGLY!");
                m_possibleText.Add("YOU AREN'T WORTHY!");
                m_possibleText.Add("GIVE UP MORTAL!");
                m_possibleText.Add("FALL SINNER!");
                m_possibleText.Add("NOBODY LIKES YOU!");
                m_possibleText.Add("YOU'RE ALL ALONE!");
                m_possibleText.Add("SINNERS CAN'T ASCEND!");
                m_possibleText.Add("YOU'RE A FAILURE!");
                m_possibleText.Add("NO REDEMPTION!");
                m_possibleText.Add("YOU'RE DOOMED!");
                m_possibleText.Add("JETPACKS ARE A SIN!");
                m_possibleText.Add("VIDEO GAMES ARE SIN!");
                m_possibleText.Add("YOU SMELL!");
                m_possibleText.Add("YOU'RE A WEB-TROLL!");
                m_possibleText.Add("YOU WASTED YOUR LIFE!");
                m_possibleText.Add("THE NET IS A SIN-PORTAL!");
                m_possibleText.Add("I KILLED THE DINOSAURS!");
                m_possibleText.Add("YOU LIED TO YOUR PARTNER!");
                m_possibleText.Add("YOU SMOKED WEED!");
                m_possibleText.Add("NO HUGS FOR YOU!");
                m_possibleText.Add("YOU'RE DISGUSTING!");
                m_possibleText.Add("I SAW WHAT YOU DID!");

                m_usedTextInd = new List<int>();
            }

            m_iTimer = 0;
            // Only a null argument triggers a random pick. An empty string is shown as given.
            if(s == null)
            {
                int ind = (int)RandomGen.GetRand(0f, m_possibleText.Count);
                // Re-rolls until the index is not in the recent list. The recent list never holds
                // more than half the pool, so a free index always exists.
                while (m_usedTextInd.Contains(ind))
                {
                    ind = (int)RandomGen.GetRand(0f, m_possibleText.Count);
                }
                s = m_possibleText[ind];

                m_usedTextInd.Add(ind);
                // With 28 entries, the limit is 14. Adding a 15th pick drops the oldest one, so a
                // taunt can come back only after 14 others.
                if(m_usedTextInd.Count > m_possibleText.Count / 2)
                {
                    m_usedTextInd.RemoveAt(0);
                }
            }
            m_text = s;
            // The starting position is only a placeholder. Draw sets the position again every
            // frame.
            m_spr = TextureContainer.GetSprite("images/spritesheet", new Rectangle(326, 199, 531, 168),
                SceneRenderer.GetCameraPosition() + new Vector2(0f, -300f), 120f);
            m_spr.Alpha = 0f;
        }

        public void Draw(TimeTracker gameTime)
        {
            // Widens the panel to the text width plus 35 whenever the text is wider than the
            // sprite image. Shorter text keeps the image width.
            m_spr.SurfaceScale = new Vector2(Math.Max(m_spr.GetSpriteImage().Width, SceneRenderer.GetStringWidth(fonts.testOut, m_text).X + 35f), m_spr.SurfaceScale.Y);
            // Anchors the panel 80 units below the top edge of the view. A random jitter of up to
            // ±5 is scaled by 1 − timer/4000, so it is full at 0 ms, ±2.5 at 2000 ms and zero at
            // 4000 ms.
            m_spr.Position = SceneRenderer.GetCameraPosition() + new Vector2(0f, -SceneRenderer.GetScreenDim().Y / 2f + 80f)
                + new Vector2(RandomGen.GetRand(-5f, 5f),RandomGen.GetRand(-5f, 5f)) * (1f - m_iTimer / 4000f);
            m_spr.Draw(gameTime);

            Color color = new Color(0f, 0f, 0f, m_spr.Alpha);
            // Shifting left by half the string width centres the text on the panel. The depth just
            // above the sprite's keeps the two paired.
            SceneRenderer.DrawString(fonts.testOut, m_text,
                m_spr.Position + new Vector2(-SceneRenderer.GetStringWidth(fonts.testOut, m_text).X / 2f, -10f), color,
                m_spr.Depth + .1f);
        }

        public void Update(TimeTracker gameTime)
        {
            m_iTimer += gameTime.ElapsedMilli;

            // For the first 4000 ms alpha rises by 3 per second, capped at 0.7, so it peaks after
            // about 0.23 s. After that it falls at the same rate and stops at 0.
            if (m_iTimer < 4000)
            {
                m_spr.Alpha += gameTime.FractionOfSecond * 3f;
                if (m_spr.Alpha > .7f)
                    m_spr.Alpha = .7f;
            }
            else
            {
                m_spr.Alpha -= gameTime.FractionOfSecond * 3f;
                if (m_spr.Alpha < 0f)
                    m_spr.Alpha = 0f;
            }
        }
    }
}
