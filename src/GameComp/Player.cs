/*
 * Player moves a jetpack figure (an Outfit sprite) inside a box around the camera and shows random
 * speech bubbles over it. HandleInput turns stick, button and keyboard input plus gravity into the
 * velocity m_vVel. Update then applies friction, moves the outfit and keeps it within 40% of the
 * screen size from the camera, halving its speed on each bounce. While the jets are on, Update
 * also emits trail particles, and on every frame it runs the bubble's fade-in, hold and fade-out
 * cycle. The text and bubble lists are static, filled by the first Player built and shared by all
 * later ones; Die turns off friction, clamping and input steering.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Renderer;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace GameComp
{
    public class Player
    {
        /// <summary>
        /// Speeds are in units per second and accelerations in units per second squared, all scaled
        /// by the frame's FractionOfSecond. Positive Y is downward, so GRAV pulls down and
        /// BOOST_SPEED pushes up.
        /// </summary>
        private const float GRAV = 1200f;
        private const float HORIZ_SPEED = 3000f;
        private const float MAX_HORIZ_SPEED = 2000f;
        private const float BOOST_SPEED = -2400f;
        /// <summary>
        /// Multiplier for boosting while falling, and the source of the extra pull-down when rising
        /// without boost; worked numbers are at the boost code in HandleInput.
        /// </summary>
        private const float INVERSE_ACCEL = 2.4f;
        private const float HORIZ_FRIC = 1600f;
        /// <summary>
        /// Share of speed kept, with its sign flipped, when the figure hits an edge of the camera
        /// box.
        /// </summary>
        private const float BOUNCE_POW = .5f;



        Outfit m_outfit;

        Vector2 m_vVel;

        /// <summary>
        /// Milliseconds not yet spent on trail particles; each 9 ms emits one pair, and the
        /// remainder carries over to the next frame.
        /// </summary>
        int m_iTrailTimer;
        SpriteImage m_particle1;
        SpriteImage m_particle2;

        bool m_jetpackOn;

        /// <summary>
        /// Static lists, so every Player shares them; the constructor fills them only while
        /// m_possibleText is still null.
        /// </summary>
        static List<string> m_possibleText;
        static List<string> m_possibleStartText;

        static List<SpriteImage> m_possibleBubbles;

        string m_text;

        SpriteInstance m_textBubble;

        Vector2 m_textBoxOffset;

        /// <summary>
        /// Milliseconds since construction; m_iRevealTime is the value of this counter at which the
        /// next bubble begins to fade in.
        /// </summary>
        int m_iTimer;

        int m_iRevealTime;

        bool m_bDead;

        /// <summary>
        /// Static, yet the constructor assigns a new list each time, so building a new Player
        /// clears the shared history of recently shown lines.
        /// </summary>
        static List<int> m_usedTextIndexes;

        Microsoft.Xna.Framework.Audio.SoundEffect m_jet;
        /// <summary>
        /// Climbs with elapsed time; once above 1500 it drops by 2000 to 2200, so it cycles about
        /// every two seconds while the jets are on.
        /// </summary>
        int m_iJetTimer;
        public Player(bool jets)
        {
            m_jet = SoundManager.GetSoundEffect("sfx/jetpack3");
            m_iJetTimer = 1300;

            // Only the first Player fills the static lists; later instances reuse them as they
            // are.
            if (m_possibleText == null)
            {
                m_possibleText = new List<string>();
                m_possibleText.Add("'Eff off wanka!");
                m_possibleText.Add("Ya arse!");
                m_possibleText.Add("Ya tit!");
                m_possibleText.Add("Buncha gits!");
                m_possibleText.Add("Move ya div!");
                m_possibleText.Add("Pissant!");
                m_possibleText.Add("Nutter!");
                m_possibleText.Add("Plonker!");
                m_possibleText.Add("Prat!");

                m_possibleStartText = new List<string>();
                m_possibleStartText.Add("");

                m_possibleBubbles = new List<SpriteImage>();
                m_possibleBubbles.Add(TextureContainer.GetImage("images/spritesheet", new Rectangle(398, 15, 139, 51)));
                m_possibleBubbles.Add(TextureContainer.GetImage("images/spritesheet", new Rectangle(362, 68, 174, 59)));
                m_possibleBubbles.Add(TextureContainer.GetImage("images/spritesheet", new Rectangle(311, 132, 225, 59)));
                m_possibleBubbles.Add(TextureContainer.GetImage("images/spritesheet", new Rectangle(601, 15, 139, 51)));
                m_possibleBubbles.Add(TextureContainer.GetImage("images/spritesheet", new Rectangle(601, 68, 174, 59)));
                m_possibleBubbles.Add(TextureContainer.GetImage("images/spritesheet", new Rectangle(601, 132, 225, 59)));
            }

            m_usedTextIndexes = new List<int>();

            m_iTimer = 0;
            m_iRevealTime = 8000;
            // The random float is truncated to an index into the nine lines.
            int id = (int)RandomGen.GetRand(0, m_possibleText.Count);
            m_usedTextIndexes.Add(id);
            m_text = m_possibleText[id];
            m_textBoxOffset = new Vector2(-80, 0);
            // The bubble is index 2 with the box 80 to the left, or, when GetRand(0, 1) draws
            // below .5, index 5 with the offset mirrored to +80.
            int bubbleID = 2;
            if (RandomGen.GetRand(0, 1) < .5)
            {
                bubbleID += 3;
                m_textBoxOffset = -m_textBoxOffset;
            }
            // The bubble depth is 200 plus a random 0 to 2. It starts invisible, and Update fades
            // it in once m_iRevealTime passes.
            m_textBubble = new SpriteInstance(m_possibleBubbles[bubbleID], new Vector2(), 200f + RandomGen.GetRand(0, 2));
            m_textBubble.Alpha = 0f;

            m_jetpackOn = jets;
            m_outfit = new Outfit(true, false);
            // The figure starts on the camera position, which is also the centre of the box that
            // Update clamps it to.
            m_outfit.Position = SceneRenderer.GetCameraPosition();

            m_iTrailTimer = 0;

            m_particle1 = TextureContainer.GetImage("images/spritesheet", new Rectangle(480, 590, 40, 44));
            m_particle2 = TextureContainer.GetImage("images/spritesheet", new Rectangle(442, 600, 27, 27));
        }

        public bool JetsOn
        {
            get
            {
                return m_jetpackOn;
            }
            set
            {
                m_jetpackOn = value;
            }
        }

        public void Draw(TimeTracker gameTime)
        {
            // Widens the bubble to fit its text: the larger of the image width and the text width
            // plus 20, keeping the bubble's height.
            m_textBubble.SurfaceScale = new Vector2(Math.Max(m_textBubble.GetSpriteImage().Width, SceneRenderer.GetStringWidth(fonts.bold50, m_text).X + 20), m_textBubble.SurfaceScale.Y);
            // The bubble sits 60 above the figure and 80 to the left or right of it, depending on
            // the bubble chosen.
            m_textBubble.Position = m_textBoxOffset + m_outfit.Position + new Vector2(0, -60);
            m_textBubble.Draw(gameTime);
            if (m_textBubble.Alpha > 0f)
            {
                Color col = new Color(0f, 0f, 0f, m_textBubble.Alpha);
                // The text is centred horizontally on the bubble, raised 23, drawn in black at the
                // bubble's alpha and placed a hundredth deeper than the bubble.
                SceneRenderer.DrawString(fonts.bold50, m_text, m_textBubble.Position - new Vector2(SceneRenderer.GetStringWidth(fonts.bold50, m_text).X / 2f, 23), col, m_textBubble.Depth + .01f);
            }
            m_outfit.Draw(gameTime);
        }

        public void Die()
        {
            // Death starts a 2000 ms music fade and throws the figure upward at 600, sideways at a
            // random speed between -400 and 400.
            MusicPlayer.Mp3MusicPlayer.FadeOut(2000);

            m_bDead = true;
            m_vVel = new Vector2(RandomGen.GetRand(-400, 400), -600);
            m_jetpackOn = false;
        }

        public void Update(TimeTracker gameTime)
        {
            // Friction must not push the figure past zero. If the sign of X flips this frame, the
            // speed is set to 0. At 60 fps friction takes about 26.7 per frame, so a speed of 10
            // becomes -16.7 and is zeroed.
            int prevDir = Math.Sign(m_vVel.X);

            // Once dead, no friction applies, so the sideways speed from Die stays as it is.
            if (!m_bDead)
            {
                m_vVel.X += HORIZ_FRIC * gameTime.FractionOfSecond * -Math.Sign(m_vVel.X);
            }

            if (prevDir == -Math.Sign(m_vVel.X))
            {
                m_vVel.X = 0;
            }

            // HandleInput's velocity takes effect only here, so it is applied one frame later when
            // HandleInput runs first.
            m_outfit.Position += m_vVel * gameTime.FractionOfSecond;

            if (m_bDead)
            {
                // A dead figure spins by the frame's fraction of a second, one rotation unit per
                // second.
                m_outfit.Rotation += gameTime.FractionOfSecond;
            }
            else
            {
                // Each edge clamps to 40% of the screen size from the camera centre. On a 720-high
                // screen that is 288 above or below; hitting the floor at 500 downward rebounds at
                // 250 upward.
                if (m_outfit.Position.Y > SceneRenderer.GetCameraPosition().Y + SceneRenderer.GetScreenDim().Y * .4f)
                {
                    m_outfit.Position = new Vector2(m_outfit.Position.X, SceneRenderer.GetCameraPosition().Y + SceneRenderer.GetScreenDim().Y * .4f);
                    m_vVel.Y = -m_vVel.Y * BOUNCE_POW;
                }
                if (m_outfit.Position.Y < SceneRenderer.GetCameraPosition().Y - SceneRenderer.GetScreenDim().Y * .4f)
                {
                    m_outfit.Position = new Vector2(m_outfit.Position.X, SceneRenderer.GetCameraPosition().Y - SceneRenderer.GetScreenDim().Y * .4f);
                    m_vVel.Y = -m_vVel.Y * BOUNCE_POW;
                }
                if (m_outfit.Position.X > SceneRenderer.GetCameraPosition().X + SceneRenderer.GetScreenDim().X * .4f)
                {
                    m_outfit.Position = new Vector2(SceneRenderer.GetCameraPosition().X + SceneRenderer.GetScreenDim().X * .4f, m_outfit.Position.Y);
                    m_vVel.X = -m_vVel.X * BOUNCE_POW;
                }
                if (m_outfit.Position.X < SceneRenderer.GetCameraPosition().X - SceneRenderer.GetScreenDim().X * .4f)
                {
                    m_outfit.Position = new Vector2(SceneRenderer.GetCameraPosition().X - SceneRenderer.GetScreenDim().X * .4f, m_outfit.Position.Y);
                    m_vVel.X = -m_vVel.X * BOUNCE_POW;
                }
            }
            m_outfit.Update(gameTime);

            // Trail particles and the jet timer advance only while the jets are on; the title
            // screen switches them on when the player launches.
            if (m_jetpackOn)
            {
                m_iTrailTimer += gameTime.ElapsedMilli;
                // With 16 ms frames this emits one pair and keeps 7; the next 16 ms frame has 23
                // ms, emits two pairs and keeps 5.
                while (m_iTrailTimer >= 9)
                {
                    m_iTrailTimer -= 9;
                    Vector2 dir = new Vector2(0, 100);
                    dir = MathTools.VectorTools.Rotate(dir, RandomGen.GetRand(-1.3f, 1.3f));
                    // Each pair is a larger puff sent downward within ±1.3 radians of straight
                    // down, plus a smaller one at double speed within ±1.5 radians.
                    ParticleManager.GetParticle().Initialize(m_particle1, m_outfit.Position, 99f, 1000, dir, true, 
                        Color.White, Color.White, 40, 180f, true, new Vector2(0, 200), 0f, -.1f, new Vector2(), true);
                    dir = new Vector2(0, 200);
                    dir = MathTools.VectorTools.Rotate(dir, RandomGen.GetRand(-1.5f, 1.5f));
                    ParticleManager.GetParticle().Initialize(m_particle2, m_outfit.Position, 98f, 1000, dir, true,
                        Color.White, Color.White, 40, 180f, false, new Vector2(0, 0), 0f, -.1f, new Vector2(), true);
                }

                m_iJetTimer += gameTime.ElapsedMilli;
                if (m_iJetTimer > 1500)
                {
                    m_iJetTimer -= RandomGen.GetRandInt(2000, 2200);
                }
            }

            m_iTimer += gameTime.ElapsedMilli;
            // Bubble cycle: after m_iRevealTime the alpha rises by 3 per second, capped at .7
            // (about 0.23 s). It holds until 3000 ms past the reveal time, then falls by 3 per
            // second.
            if (m_iTimer > m_iRevealTime)
            {
                if (m_iTimer < m_iRevealTime + 3000)
                {
                    m_textBubble.Alpha += gameTime.FractionOfSecond * 3;
                    if (m_textBubble.Alpha > .7f)
                    {
                        m_textBubble.Alpha = .7f;
                    }
                }
                else
                {
                    m_textBubble.Alpha -= gameTime.FractionOfSecond * 3;
                    // The next line is chosen only when the alpha reads exactly 0.
                    if (m_textBubble.Alpha == 0)
                    {
                        int id = (int)RandomGen.GetRand(0, m_possibleText.Count);
                        // Re-rolls until the index is not among the remembered recent ones. At
                        // most 4 are kept (9 / 2 in integer division), so at least 5 of the 9
                        // lines remain possible.
                        while (m_usedTextIndexes.Contains(id))
                        {
                            id = (int)RandomGen.GetRand(0, m_possibleText.Count);
                        }
                        m_usedTextIndexes.Add(id);
                        m_text = m_possibleText[id];
                        // The history is trimmed after adding, so it holds the current line and up
                        // to three before it.
                        if (m_usedTextIndexes.Count > m_possibleText.Count / 2)
                        {
                            m_usedTextIndexes.RemoveAt(0);
                        }
                        // The next line comes 1.2-7.2 s later.
                        m_iRevealTime = m_iTimer + (int)RandomGen.GetRand(1200, 7200);
                        // The new bubble is chosen with the same left or right choice as in the
                        // constructor and starts at alpha 0.
                        m_textBoxOffset = new Vector2(-80, 0);
                        int bubbleID = 2;
                        if (RandomGen.GetRand(0, 1) < .5)
                        {
                            bubbleID += 3;
                            m_textBoxOffset = -m_textBoxOffset;
                        }
                        m_textBubble = new SpriteInstance(m_possibleBubbles[bubbleID], new Vector2(), 200f + RandomGen.GetRand(0, 2));
                        m_textBubble.Alpha = 0f;
                    }
                }
            }
        }

        public Vector2 Position
        {
            get
            {
                return m_outfit.Position;
            }
            set
            {
                m_outfit.Position = value;
            }
        }

        public void HandleInput(TimeTracker gameTime)
        {
            if (!m_bDead)
            {
                // Left and right holds are subtracted, so holding both cancels. Acceleration is
                // 3000 per second, and the speed is capped at 2000 either way.
                m_vVel.X += HORIZ_SPEED * gameTime.FractionOfSecond * (-ControlManager.HoldingLeft(ControlManager.ActiveMenuIndex) + ControlManager.HoldingRight(ControlManager.ActiveMenuIndex));
                if (Math.Abs(m_vVel.X) > MAX_HORIZ_SPEED)
                {
                    m_vVel.X = Math.Sign(m_vVel.X) * MAX_HORIZ_SPEED;
                }

                // Boosting while rising adds -2400 per second against gravity's 1200, a net climb
                // of 1200 per second squared. Boosting while falling uses 2.4 × -2400 = -5760, a
                // net 4560 upward, so a fall is reversed quickly.
                float inverseAccel = INVERSE_ACCEL;
                // Any face button, trigger, shoulder button or the space bar boosts, on the pad
                // index chosen in ActiveMenuIndex.
                if (ControlManager.HoldingButton(ControlManager.ActiveMenuIndex, Buttons.A) ||
                    ControlManager.HoldingButton(ControlManager.ActiveMenuIndex, Buttons.B) ||
                    ControlManager.HoldingButton(ControlManager.ActiveMenuIndex, Buttons.X) ||
                    ControlManager.HoldingButton(ControlManager.ActiveMenuIndex, Buttons.Y) ||
                    ControlManager.HoldingButton(ControlManager.ActiveMenuIndex, Buttons.LeftTrigger) ||
                    ControlManager.HoldingButton(ControlManager.ActiveMenuIndex, Buttons.RightTrigger) ||
                    ControlManager.HoldingButton(ControlManager.ActiveMenuIndex, Buttons.LeftShoulder) ||
                    ControlManager.HoldingButton(ControlManager.ActiveMenuIndex, Buttons.RightShoulder) ||
                    ControlManager.KeyHeld(Keys.Space))
                {
                    if (m_vVel.Y < 0f)
                    {
                        inverseAccel = 1f;
                    }
                    m_vVel.Y += inverseAccel * BOOST_SPEED * gameTime.FractionOfSecond;
                }
                else if (m_vVel.Y < 0f)
                {
                    // Rising without boost adds (2.4 - 1) × 1200 = 1680 downward on top of
                    // gravity, 2880 in all, so upward speed dies faster than a fall builds.
                    m_vVel += (inverseAccel - 1f) * gameTime.FractionOfSecond * new Vector2(0,GRAV);
                }
            }
            // Gravity applies on every call, including after death, which is what drops the figure
            // after Die throws it upward.
            m_vVel += gameTime.FractionOfSecond * new Vector2(0, GRAV);
        }
    }
}
