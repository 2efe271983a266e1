/*
 * Drives one believer figure. It owns an Outfit, three glow sprites that follow it and a speech
 * bubble, and each frame it decides whether the figure drifts, burns or shows text. The
 * constructor loads the art and, on first construction only, fills static phrase and bubble tables
 * that every instance shares. Init sets up a fresh appearance and can be run again on an existing
 * instance, which keeps its Outfit and glows. Update advances a millisecond timer that schedules
 * the bubble, applies motion and fire, and sets Destroyed once the figure passes camera Y plus
 * half the screen height and its glows have faded. Draw renders the outfit, then the glows, then
 * the bubble and its text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using MathTools;
using Renderer;

namespace GameComp
{
    public partial class Ascender
    {
        Outfit m_outfit;
        /// <summary>
        /// Milliseconds since Init, summed from ElapsedMilli and compared against m_iRevealTime to
        /// time the bubble.
        /// </summary>
        int m_iTimer;
        /// <summary>
        /// Timer value after which the bubble starts to show; Strip and the clothed refresh in
        /// Update set it relative to m_iTimer.
        /// </summary>
        int m_iRevealTime;
        /// <summary>
        /// Units per second, applied only while naked or burning; gravity is added to it once
        /// burning.
        /// </summary>
        Vector2 m_velocity;
        SpriteImage m_particle1, m_particle2;
        /// <summary>
        /// Leftover milliseconds toward the next 30 ms particle burst while burning.
        /// </summary>
        int m_iFireTimer;
        float m_rotSpeed;
        /// <summary>
        /// Grey level of the outfit tint while burning, falling from 1 to a floor of 0.5.
        /// </summary>
        float m_fFadeVal;
        /// <summary>
        /// Glow layers in construction order; index 0 decides destruction and the last one has its
        /// width pulsed in Update.
        /// </summary>
        List<SpriteInstance> m_glows;
        /// <summary>
        /// Static, so the phrase tables are built once and shared by all instances; the start
        /// phrases are for clothed figures.
        /// </summary>
        static List<string> m_possibleText, m_possibleStartText;
        static List<SpriteImage> m_possibleBubbles;
        string m_text;
        /// <summary>
        /// Recently picked indices into m_possibleText, oldest first, so that new instances avoid
        /// repeating those phrases.
        /// </summary>
        static List<int> m_usedTextInd;
        SpriteInstance m_textBubble;
        /// <summary>
        /// Horizontal shift of the bubble from the outfit, -80 or +80 to match the chosen bubble
        /// image.
        /// </summary>
        Vector2 m_textBoxOffset;
        /// <summary>
        /// True for airborne spawns and after Strip; only then does the figure move and do its
        /// glows brighten.
        /// </summary>
        bool m_bNaked;

        Microsoft.Xna.Framework.Audio.SoundEffect m_ignite;

        /// <summary>
        /// Loads per-instance art and sound, builds the static tables on first use, then hands off
        /// to Init.
        /// </summary>
        public Ascender(bool onGround)
        {
            m_ignite = SoundManager.GetSoundEffect("sfx/ignite");
            m_particle1 = TextureContainer.GetImage(@"images/spritesheet",
                 new Rectangle(480, 590, 40, 44));

            m_particle2 = TextureContainer.GetImage(@"images/spritesheet",
                new Rectangle(442, 600, 27, 27));

            m_glows = new List<SpriteInstance>();
            m_glows.Add(TextureContainer.GetSprite(@"images/spritesheet",
                 new Rectangle(875, 181, 121, 41), new Vector2(), 20f));
            {
                // Each brace block adjusts the sprite just added, which Last() returns.
                m_glows.Last().Origin = new Vector2(0f, -20f);
            }

            m_glows.Add(TextureContainer.GetSprite(@"images/spritesheet",
                 new Rectangle(875, 236, 123, 623), new Vector2(), 21f));
            {
                // Stretches the tall glow vertically by 1.5 and moves its origin to match.
                m_glows.Last().SurfaceScale = new Vector2(m_glows.Last().SurfaceScale.X, m_glows.Last().SurfaceScale.Y * 1.5f);
                m_glows.Last().Origin = new Vector2(0f, 415f);
            }

            m_glows.Add(TextureContainer.GetSprite(@"images/spritesheet",
                 new Rectangle(651, 700, 84, 72), new Vector2(), 22f));
            {
                // This third glow is the last in the list, whose width Update oscillates every
                // frame.
                m_glows.Last().SurfaceScale *= 2f;
            }

            // Only the first Ascender built fills these static tables; later constructions skip
            // each block.
            if (m_possibleText == null)
            {
                m_possibleText = new List<string>();
                m_possibleText.Add("I like kittens!");
                m_possibleText.Add("I'm righteous");
                m_possibleText.Add("I'm naked!");
                m_possibleText.Add("I like puppies!");
                m_possibleText.Add("Rapture ahoy!");
                m_possibleText.Add("No sin for me!");
                m_possibleText.Add("Marriage before sex!");
                m_possibleText.Add("Different people scare me!");
                m_possibleText.Add("I respect my elders!");
                m_possibleText.Add("Born sin free!");
                m_possibleText.Add("Celebacy is fun!");
                m_possibleText.Add("Cloud party!");
                m_possibleText.Add("Evolution is a lie!");
                m_possibleText.Add("We're all friends!");
                m_possibleText.Add("I feed the homeless!");
                m_possibleText.Add("Pooping is a sin!");
                m_possibleText.Add("I helped at-risk kids!");
                m_possibleText.Add("I sang in a choir!");
                m_possibleText.Add("I have 12 kids!");
                m_possibleText.Add("I resist my urges!");
                m_possibleText.Add("I lived a sheltered life!");
                m_possibleText.Add("Dinosaurs aren't real!");
                m_possibleText.Add("I worshiped the right deity!");
                m_possibleText.Add("Goat on a pole!");
                m_possibleText.Add("I'm a believer!");
                m_possibleText.Add("I'm against sin!");
                m_possibleText.Add("I share!");
                m_possibleText.Add("Physics aren't real!");
                m_possibleText.Add("I was home-schooled!");
                m_possibleText.Add("I only eat organic!");
                m_possibleText.Add("I love everyone!");
                m_possibleText.Add("I don't litter!");
                m_possibleText.Add("I like musicals!");
                m_possibleText.Add("I help at animal shelters!");
                m_possibleText.Add("I follow orders!");
                m_possibleText.Add("Bullying is bad!");
                m_possibleText.Add("I have a clean record!");
                m_possibleText.Add("High fives!");
                m_possibleText.Add("Hugs not drugs!");
            }

            if (m_possibleStartText == null)
            {
                m_possibleStartText = new List<string>();
                m_possibleStartText.Add("Press A!");
                m_possibleStartText.Add("Join us!");
                m_possibleStartText.Add("Play with us!");
                m_possibleStartText.Add("Hi Player!");           
                m_possibleStartText.Add("We love you!");        
                m_possibleStartText.Add("Let's play!");          
                m_possibleStartText.Add("Join with A!");         
                m_possibleStartText.Add("Let's be friends!");    
                m_possibleStartText.Add("Come play!");           
                m_possibleStartText.Add("Goat on a pole!");      
                m_possibleStartText.Add("A to Play!");          
                m_possibleStartText.Add("A!");                   
                m_possibleStartText.Add("Join!");               
            }

            if (m_possibleBubbles == null)
            {
                m_possibleBubbles = new List<SpriteImage>();
                m_possibleBubbles.Add(TextureContainer.GetImage(@"images/spritesheet",
                 new Rectangle(398, 15, 139, 51)));
                m_possibleBubbles.Add(TextureContainer.GetImage(@"images/spritesheet",
                 new Rectangle(362, 68, 174, 59)));
                m_possibleBubbles.Add(TextureContainer.GetImage(@"images/spritesheet",
                 new Rectangle(311, 132, 225, 59)));

                m_possibleBubbles.Add(TextureContainer.GetImage(@"images/spritesheet",
                 new Rectangle(601, 15, 139, 51)));
                m_possibleBubbles.Add(TextureContainer.GetImage(@"images/spritesheet",
                 new Rectangle(601, 68, 174, 59)));
                m_possibleBubbles.Add(TextureContainer.GetImage(@"images/spritesheet",
                 new Rectangle(601, 132, 225, 59)));
                // The used-index list is created together with the bubble table, so it exists as
                // soon as any instance has been constructed.
                m_usedTextInd = new List<int>();
            }

            Init(onGround);
        }

        /// <summary>
        /// Resets state for a new appearance. With onGround set it spawns a clothed figure near the
        /// screen bottom; otherwise it spawns a naked one at a negative Y offset from the camera.
        /// </summary>
        public void Init(bool onGround)
        {
            Destroyed = false;
            m_bIsOnFire = false;
            m_iTimer = 0;
            m_bNaked = !onGround;
            // Naked figures get a reveal time of 1.2 to 2.2 s, but about 70% of the time it is
            // pushed to 100000 ms. Clothed figures have this overridden further down.
            m_iRevealTime = (int)RandomGen.GetRand(1200f, 2200f);
            if (RandomGen.GetRand(0f, 1f) > 0.3f)
            {
                m_iRevealTime = 100000;
            }
            // Random spin direction times a magnitude of 0.7 to 1.5 rotation units per second,
            // used only while burning.
            m_rotSpeed = Math.Sign(RandomGen.GetRand(-1f, 1f)) * RandomGen.GetRand(0.7f, 1.5f);
            if (m_outfit == null)
            {
                m_outfit = new Outfit(false, onGround);
            }
            else
            {
                m_outfit.Init();
            }

            // Naked figures get a positive Y speed of 50 to 200 and clothed ones a negative one.
            // Clothed figures don't move, so theirs only matters if they are stripped later.
            m_velocity = new Vector2(0f, RandomGen.GetRand(50f, 200f));
            if (!m_bNaked)
            {
                m_velocity = -new Vector2(0f, RandomGen.GetRand(50f, 200f));
            }
            if (!onGround)
            {
                // Airborne spawn: X is within 40% of the screen width either side of the camera,
                // and Y is offset by -0.6 screen heights. For a 720-high screen that is 432, past
                // the 360 half-height.
                m_outfit.Position = SceneRenderer.GetCameraPosition() + new Vector2(RandomGen.GetRand(-SceneRenderer.GetScreenDim().X * 0.4f, SceneRenderer.GetScreenDim().X * 0.4f), -SceneRenderer.GetScreenDim().Y * 0.6f);
            }    
            else
            {

                // Ground spawn uses the same random X, then pins Y 100 units short of camera Y
                // plus half the screen height, which keeps it inside the destruction threshold in
                // Update.
                m_outfit.Position = SceneRenderer.GetCameraPosition() + new Vector2(RandomGen.GetRand(-SceneRenderer.GetScreenDim().X * 0.4f, SceneRenderer.GetScreenDim().X * 0.4f), -SceneRenderer.GetScreenDim().Y * 0.6f);
                m_outfit.Position = new Vector2(m_outfit.Position.X, SceneRenderer.GetCameraPosition().Y + SceneRenderer.GetScreenDim().Y / 2f - 100f);
            }
            m_fFadeVal = 1f;
            // Glows start invisible; Update fades them in only while the figure moves unburnt.
            for (int i = 0; i < m_glows.Count; i++)
            {
                m_glows[i].Alpha = 0f;
            }
            // Rerolls until the index is not among the recent picks. At most 19 of the 39 phrases
            // are ever excluded, so a free index always exists.
            int ind = (int)RandomGen.GetRand(0f, m_possibleText.Count);
            while (m_usedTextInd.Contains(ind))
            {
                ind = (int)RandomGen.GetRand(0f, m_possibleText.Count);
            }
            m_text = m_possibleText[ind];
            m_usedTextInd.Add(ind);
            // Caps the history: with 39 phrases it is trimmed back to 19 by dropping the oldest
            // whenever it reaches 20. The index is recorded even for clothed figures, whose text
            // is replaced just below.
            if (m_usedTextInd.Count > m_possibleText.Count / 2)
            {
                m_usedTextInd.RemoveAt(0);
            }
            if (!m_bNaked)
            {
                // Clothed figures say a start phrase instead, first shown 1.2 to 10 s in.
                m_text = m_possibleStartText[(int)RandomGen.GetRand(0f, m_possibleStartText.Count)];
                m_iRevealTime = (int)RandomGen.GetRand(1200f, 10000f);
            }

            // Index 2 or 5 picks one of the two widest bubble images; choosing 5 also mirrors the
            // offset to +80.
            int bubbleInd = 2;
            m_textBoxOffset = new Vector2(-80f, 0f);
            if (RandomGen.GetRand(0f, 1f) < 0.5)
            {
                bubbleInd += 3;
                m_textBoxOffset = -m_textBoxOffset;
            }

            // Depth 200 plus up to 2 gives each bubble a slightly different depth from the others.
            m_textBubble = new SpriteInstance(m_possibleBubbles[bubbleInd], new Vector2(), 200f + RandomGen.GetRand(0f, 2f));
            m_textBubble.Alpha = 0f;
        }

        public bool Destroyed
        {
            get;
            set;
        }

        bool m_bIsOnFire;
        public bool IsOnFire
        {
            get
            {
                return m_bIsOnFire;
            }
            set
            {
                // Only a change from false to true launches the figure and plays the ignite sound;
                // repeated sets or turning fire off just store the value.
                if (m_bIsOnFire != value)
                {
                    if (value)
                    {
                        // Random sideways speed of up to 400 either way and -600 in Y. Update then
                        // adds 1600 per second to Y, so the vertical speed reaches zero after
                        // 0.375 s.
                        m_velocity = new Vector2(RandomGen.GetRand(-400f, 400f), -600f);
                        SoundManager.AddSoundToPlay(m_ignite, 0.3f, RandomGen.GetRand(-0.2f, 0.2f), RandomGen.GetRandInt(0, 100));
                    }
                }
                m_bIsOnFire = value;
            }
        }
        

        public void Update(TimeTracker gameTime)
        {
            m_iTimer += gameTime.ElapsedMilli;
            if (IsOnFire)
            {
                // Burning adds gravity of 1600 per second squared, spins the outfit and darkens
                // its tint at 2.5 per second down to 0.5, reached 0.2 s after ignition.
                m_velocity += new Vector2(0f, 1600f) * gameTime.FractionOfSecond;
                m_outfit.Rotation += gameTime.FractionOfSecond * m_rotSpeed;
                m_fFadeVal -= gameTime.FractionOfSecond * 2.5f;
                m_fFadeVal = Math.Max(0.5f, m_fFadeVal);
                m_outfit.Color = new Color(new Vector3(m_fFadeVal));
                for (int i = 0; i < m_glows.Count; i++)
                {
                    // Glows fade out at 4 per second while burning.
                    m_glows[i].Alpha -= gameTime.FractionOfSecond * 4f;
                }
            }
            if (m_iTimer > m_iRevealTime)
            {

                // The bubble window lasts 3000 ms from m_iRevealTime. The bubble fades in at 3 per
                // second to at most 0.7, taking about 0.23 s, and catching fire cuts the window
                // short.
                if (m_iTimer < m_iRevealTime + 3000 && !IsOnFire)
                {
                    m_textBubble.Alpha += gameTime.FractionOfSecond * 3f;
                    if (m_textBubble.Alpha > 0.7f)
                    {
                        m_textBubble.Alpha = 0.7f;
                    }
                }
                else
                {
                    m_textBubble.Alpha -= gameTime.FractionOfSecond * 3f;
                    // Only clothed figures recycle the bubble: once it has faded to exactly 0, a
                    // new start phrase is picked and the next reveal is set 1.2 to 7.2 s after
                    // now.
                    if (m_textBubble.Alpha == 0f && !m_bNaked)
                    {
                        
                        m_text = m_possibleStartText[(int)RandomGen.GetRand(0f, m_possibleStartText.Count)];
                        m_iRevealTime = m_iTimer + (int)RandomGen.GetRand(1200f, 7200f);
                    }
                }

            }
            // Only naked or burning believers move; clothed ones stay where they are until stripped
            // or set on fire.
            if (m_bNaked || IsOnFire)
            {
                // Position advances by velocity scaled to the frame's fraction of a second.
                m_outfit.Position += gameTime.FractionOfSecond * m_velocity;
                if (!IsOnFire)
                {
                    for (int i = 0; i < m_glows.Count; i++)
                    {
                        // While the figure moves unburnt, its glows fade in at 2 per second,
                        // capped at 1.
                        m_glows[i].Alpha += gameTime.FractionOfSecond * 2f;
                        m_glows[i].Alpha = Math.Min(1f, m_glows[i].Alpha);
                    }
                }
            }
            // Pulses the last glow's width between 200 and 480 around 340, one cycle about every
            // 1.13 s (2π × 180 ms).
            m_glows.Last().WidthScale = 340f + 140f * (float)Math.Sin(m_iTimer / 180f);
            m_outfit.Update(gameTime);
            // Glows follow the outfit only until ignition; after that they stay where it caught
            // fire while they fade.
            if (!IsOnFire)
            {
                for (int i = 0; i < m_glows.Count; i++)
                {
                    m_glows[i].Position = m_outfit.Position;
                }
            }
            // Past camera Y plus half the screen height, the glows fade at 5 per second. The
            // instance is flagged Destroyed once the first glow's alpha reads exactly 0.
            if (m_outfit.Position.Y > SceneRenderer.GetCameraPosition().Y + SceneRenderer.GetScreenDim().Y / 2f)
            {
                for (int i = 0; i < m_glows.Count; i++)
                {
                    m_glows[i].Alpha -= gameTime.FractionOfSecond * 5f;
                }
                if (m_glows[0].Alpha == 0f)
                {
                    Destroyed = true;
                }
            }
            if (IsOnFire)
            {
                m_iFireTimer += gameTime.ElapsedMilli;
                // Emits one pair of flame particles per 30 ms of accumulated time. A 100 ms frame
                // yields three pairs and carries 10 ms over.
                while (m_iFireTimer > 30)
                {
                    m_iFireTimer -= 30;
                    Vector2 initialVelocity = new Vector2();
                    initialVelocity = VectorTools.Rotate(initialVelocity, RandomGen.GetRand(-1.3f, 1.3f));
                    ParticleManager.GetParticle().Initialize(m_particle1, m_outfit.Position, 70f, 500, initialVelocity, true, Color.White, Color.White, 40f, 180, true, new Vector2(0f, 0f), 0f, -0.1f, new Vector2(), true);

                    initialVelocity = new Vector2();
                    initialVelocity = VectorTools.Rotate(initialVelocity, RandomGen.GetRand(-1.5f, 1.5f));
                    ParticleManager.GetParticle().Initialize(m_particle2, m_outfit.Position, 65f, 500, initialVelocity, true, Color.White, Color.White, 50f, 200, false, new Vector2(0f, 0f), 0f, -0.1f, new Vector2(), true);
                }
            }
        }

        /// <summary>
        /// Makes the figure naked, so it starts moving with the velocity set in Init and its glows
        /// fade in. Setting m_iRevealTime 10000 ms in the past sends Update straight to the
        /// fade-out branch, because m_iTimer then exceeds m_iRevealTime + 3000. The naked flag also
        /// stops the start-phrase refresh.
        /// </summary>
        public void Strip()
        {
            m_bNaked = true;
            m_outfit.Strip();
            m_iRevealTime = m_iTimer - 10000;
        }

        public bool Naked
        {
            get
            {
                return m_bNaked;
            }
        }

        public void Draw(TimeTracker gameTime)
        {
            m_outfit.Draw(gameTime);
            for (int i = 0; i < m_glows.Count; i++)
            {
                m_glows[i].Draw(gameTime);
            }
            // Widens the bubble to the text width plus 20, never narrower than its image. For
            // example, a 250-wide string on the 225-wide image gives 270.
            m_textBubble.SurfaceScale = new Vector2(Math.Max(m_textBubble.GetSpriteImage().Width, SceneRenderer.GetStringWidth(fonts.font1, m_text).X + 20), m_textBubble.SurfaceScale.Y);
            // The bubble sits 60 units above the outfit, shifted by the ±80 offset.
            m_textBubble.Position = m_textBoxOffset + m_outfit.Position + new Vector2(0f, -60f);
            m_textBubble.Draw(gameTime);
            if (m_textBubble.Alpha > 0f)
            {
                Color c = new Color(0f, 0f, 0f, m_textBubble.Alpha);
                // Text is centred horizontally on the bubble and 23 units up, drawn black at the
                // bubble's alpha, at a depth 0.01 past the bubble's.
                SceneRenderer.DrawString(fonts.font1, m_text, m_textBubble.Position - new Vector2(SceneRenderer.GetStringWidth(fonts.font1, m_text).X / 2, 23f), c, m_textBubble.Depth + 0.01f);
            }
        }

        /// <summary>
        /// Forwards to the outfit, which holds the figure's position; Update copies it to the
        /// glows.
        /// </summary>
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
    }
}
