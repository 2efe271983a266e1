/*
 * Schedules, charges and fires enemy shots for a round. Update does nothing for the first 7 s.
 * After that it shortens the spawn interval, adds angels at 50 s and 130 s, and at each spawn time
 * plays a charge sound and has a random angel call SpawnRandom. SpawnRandom picks a generator
 * among those unlocked by elapsed time, queues the result with a 900 ms timer and returns it for
 * the angel to carry. When a timer runs out, Update builds a fresh shot of the same type aimed
 * roughly at the player, appends it to the list passed in, and discards the queued one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Renderer;
using MathTools;

namespace GameComp
{
    public class ProjectileManager
    {
        /// <summary>
        /// Each generator takes a spawn point, a direction, the border, the target player and the
        /// shared shot list, and returns the new shot.
        /// </summary>
        public delegate GenericProjectile generateMethod(Vector2 pos, Vector2 vel, Rectangle border, Player p, List<GenericProjectile> projectiles);

        int m_iSpawnTime;
        int m_iTimer;
        List<GenericProjectile> m_projectiles;
        Rectangle m_border;
        Player m_player;

        List<Color> m_colors;
        /// <summary>
        /// Parallel to m_projectileTimers: index i in one matches index i in the other. SpawnRandom
        /// adds to both together and Update removes from both together.
        /// </summary>
        List<GenericProjectile> m_projectileQueue;
        List<int> m_projectileTimers;


        int m_iParticleTimer;
        SpriteImage m_particleImg;

        List<Angel> m_angels;

        List<generateMethod> m_generators;

        // multiplier for the time between shot spawns, lowered over time
        // down to a min of 0.4f
        float m_fSpawnRate = 3f;

        SoundEffect m_charge, m_fire;

        public ProjectileManager(List<GenericProjectile> proj, Rectangle r, Player p)
        {
            m_charge = SoundManager.GetSoundEffect("sfx/charge");
            m_fire = SoundManager.GetSoundEffect("sfx/fire");

            m_angels = new List<Angel>();
            m_angels.Add(new Angel(r, this));
            m_particleImg = TextureContainer.GetImage("images/spritesheet", new Rectangle(635, 545, 105, 105));
            m_iParticleTimer = 0;
            m_projectileQueue = new List<GenericProjectile>();
            m_projectileTimers = new List<int>();
            m_player = p;
            m_border = r;
            m_projectiles = proj;
            m_iSpawnTime = 10000;

            m_colors = new List<Color>();
            m_generators = new List<generateMethod>();
            // straight

            // linear         -> easy      ~simple
            m_generators.Add(StraightShot.Generate);
            m_colors.Add(Color.Blue);

            // linear chaser  -> easy-med  ~simple
            m_generators.Add(InstantChaser.Generate);
            // Blue with B lowered by one keeps this color apart from StraightShot's. Update finds
            // a queued shot's generator again with m_colors.IndexOf, so distinct generators need
            // distinct colors. Maroon with R lowered and (1,0,0) beside Black follow the same
            // rule.
            m_colors.Add(new Color(Color.Blue.R, Color.Blue.G, Color.Blue.B - 1));

            // fast           -> easy      ~hard
            m_generators.Add(FastShot.Generate);
            m_colors.Add(Color.DarkBlue);

            // homing chaser  -> med       ~simple
            m_generators.Add(HomingChaser.Generate);
            m_colors.Add(Color.Red);

            // bounce gravity -> med-hard  ~normal
            m_generators.Add(BounceShotGrav.Generate);
            m_colors.Add(new Color(Color.Maroon.R - 1, Color.Maroon.G, Color.Maroon.B));

            // bounce         -> medium    ~hard
            m_generators.Add(BounceShotNoGrav.Generate);
            m_colors.Add(Color.Maroon);

            // shrapnel       -> med-hard  ~normal
            m_generators.Add(ShrapnelGrav.Generate);
            m_colors.Add(Color.Black);

            // shrapnell      -> med-hard  ~hard
            m_generators.Add(ShrapnelNoGrav.Generate);
            m_colors.Add(new Color(1, 0, 0));

            // sharp limited  -> hard      ~simple
            m_generators.Add(SharpChaser.Generate);
            m_colors.Add(Color.Green);

            // chase pause    -> hard      ~normal
            m_generators.Add(ChasePause.Generate);
            m_colors.Add(Color.Purple);

            // bomber         -> hard      ~hard
            m_generators.Add(BomberShot.Generate);
            m_colors.Add(Color.Orange);

            // instant shrapnel -> extra-hard ~normal
            m_generators.Add(InstantShrapnelNoGrav.Generate);
            m_colors.Add(Color.DeepPink);

            // instant shrapnel -> extra-hard ~hard
            m_generators.Add(InstantShrapnelNoGrav.Generate);
            m_colors.Add(Color.DeepPink);

            // bomber         -> hard      ~hard
            m_generators.Add(BomberShot.Generate);
            m_colors.Add(Color.Orange);

            // shrapnell      -> med-hard  ~hard
            m_generators.Add(ShrapnelNoGrav.Generate);
            m_colors.Add(new Color(1, 0, 0));

            // chase pause    -> hard      ~normal
            m_generators.Add(ChasePause.Generate);
            m_colors.Add(Color.Purple);

            // bounce         -> medium    ~hard
            m_generators.Add(BounceShotNoGrav.Generate);
            m_colors.Add(Color.Maroon);
        }

        /// <summary>
        /// True while the shot is charging. Angel uses it to know when to stop carrying the shot.
        /// </summary>
        public bool IsQueued(GenericProjectile proj) { return m_projectileQueue.Contains(proj); }

        public void Draw(TimeTracker gameTime)
        {
            // draw shot charges
            if (m_iTimer > 7000)
            {
                for (int i = 0; i < m_angels.Count; i++)
                    m_angels[i].Draw(gameTime);
            }
        }

        /// <summary>
        /// The index of the first entry still ahead of the timer is the number of types unlocked:
        /// 30 s gives 4 (up to HomingChaser); past 140 s none is ahead and all 17 are used.
        /// </summary>
        static int[] UnlockTimes = new int[13] { 0, 1, 2, 25 * 1000, 45 * 1000, 70 * 1000, 80 * 1000, 90 * 1000, 100 * 1000, 110 * 1000, 120 * 1000, 130 * 1000, 140 * 1000 };
        public GenericProjectile SpawnRandom(Vector2 pos, Vector2 dir)
        {
            int colorNum = m_colors.Count;
            for (int iUnlockIndex = 0; iUnlockIndex < UnlockTimes.Length; iUnlockIndex++)
            {
                if (m_iTimer < UnlockTimes[iUnlockIndex])
                {
                    colorNum = iUnlockIndex;
                    break;
                }
            }

            // prevent overflow
            colorNum = Math.Min(colorNum, m_colors.Count);

            // get a random projectile generator
            int i = (int)RandomGen.GetRand(0, colorNum);
            // create temp projectile holder
            m_projectileQueue.Add(Spawn(i, pos, dir));
            m_projectileQueue.Last().Color = m_colors[i];
            // Charge time in milliseconds before the queued shot is replaced by a fired one.
            m_projectileTimers.Add(900);

            // return projectile holder
            return m_projectileQueue.Last();
        }

        public void Update(TimeTracker gameTime)
        {
            m_iTimer += gameTime.ElapsedMilli;

            if (m_iTimer > 7000)
            {
                // raise the spawn rate
                m_fSpawnRate -= gameTime.FractionOfSecond * (0.02f * 0.75f);
                if (m_fSpawnRate < 0.4f)
                    m_fSpawnRate = 0.4f;
                // give an extra angel
                if (m_iTimer > 50 * 1000 && m_angels.Count == 1 ||
                    m_iTimer >= 130 * 1000 && m_angels.Count == 2)
                    m_angels.Add(new Angel(m_border, this));
                // spawn a random shot
                if (m_iTimer > m_iSpawnTime)
                {
                    // The next spawn is now plus rate × 600 to 3000 ms: 1.8 to 9 s at the start,
                    // 0.24 to 1.2 s at the floor. m_iSpawnTime starts at 10000, so the first shot
                    // charges at 10 s.
                    m_iSpawnTime = (int)(m_iTimer + m_fSpawnRate * (int)RandomGen.GetRand(600, 3000));
                    SoundManager.AddSoundToPlay(m_charge, 0.3f, 0f, 0);
                    m_angels[(int)RandomGen.GetRand(0, m_angels.Count)].Spawn();
                }
                bool emitSmoke = false;
                m_iParticleTimer += gameTime.ElapsedMilli;
                // Sets a single flag per frame at most once every 40 ms. Every queued shot then
                // puffs one smoke particle, pushed out at 600 units in a random direction.
                if (m_iParticleTimer > 40)
                {
                    emitSmoke = true;
                    m_iParticleTimer -= 40;
                }
                // Walks backwards because matching entries of both parallel lists are removed
                // inside the loop.
                for (int i = m_projectileTimers.Count - 1; i >= 0; i--)
                {
                    // update queued projectiles
                    m_projectileTimers[i] -= gameTime.ElapsedMilli;
                    // queued projectile particles
                    if (emitSmoke)
                    {
                        // smoke
                        Vector2 dir = new Vector2(600, 0);
                        dir = VectorTools.Rotate(dir, RandomGen.GetRand(0, (float)Math.PI * 2));
                        ParticleManager.GetParticle().Initialize(m_particleImg, m_projectileQueue[i].Position, 200, 300, dir, true, m_projectileQueue[i].Color, m_projectileQueue[i].Color, 20, 120, false, default(Vector2), 0, -0.1f, default(Vector2), true);
                    }
                    // spawn queue projectiles
                    if (m_projectileTimers[i] < 0)
                    {
                        m_projectileTimers.RemoveAt(i);
                        // adjust the projectile slightly
                        Vector2 dir = m_player.Position - m_projectileQueue[i].Position;
                        // Jitters the aim by up to 0.8 rad either side of the straight line to the
                        // player.
                        dir = VectorTools.Rotate(dir, RandomGen.GetRand(-0.8f, 0.8f));

                        // fire the projectile
                        m_projectiles.Add(Spawn(m_colors.IndexOf(m_projectileQueue[i].Color), m_projectileQueue[i].Position, dir));
                        m_projectiles.Last().Color = m_projectileQueue[i].Color;
                        m_projectileQueue.RemoveAt(i);
                        SoundManager.AddSoundToPlay(m_fire, 0.4f,0,0);
                    }
                }

                for (int i = 0; i < m_angels.Count; i++)
                    m_angels[i].Update(gameTime);
            }
        }

        public GenericProjectile Spawn(int i, Vector2 pos, Vector2 shotDir)
        { return m_generators[i](pos, shotDir, m_border, m_player, m_projectiles); }


        public Vector2 FindSpawnPoint(out Vector2 direction)
        {
            // find perimmeter
            float per = m_border.Width * 2 + m_border.Height * 2;
            // get random
            float res = RandomGen.GetRand(0, per);
            Vector2 dir;
            if (res < m_border.Height) // left
            {
                dir = new Vector2(1, 0);
                // Starts from the chosen edge's inward normal and turns it by up to a quarter
                // circle each way, so the direction never faces outward.
                direction = VectorTools.Rotate(dir, RandomGen.GetRand((float)-Math.PI / 2f, (float)Math.PI / 2f));
                return new Vector2(m_border.Left, m_border.Top + res);
            }
            res -= m_border.Height;
            if (res < m_border.Width)
            {
                dir = new Vector2(0, 1);
                direction = VectorTools.Rotate(dir, RandomGen.GetRand((float)-Math.PI / 2f, (float)Math.PI / 2f));
                return new Vector2(m_border.Left + res, m_border.Top);
            }
            res -= m_border.Width;
            if (res < m_border.Height)
            {
                dir = new Vector2(-1, 0);
                direction = VectorTools.Rotate(dir, RandomGen.GetRand((float)-Math.PI / 2f, (float)Math.PI / 2f));
                return new Vector2(m_border.Right, m_border.Top + res);
            }
            dir = new Vector2(0, -1);
            direction = VectorTools.Rotate(dir, RandomGen.GetRand((float)-Math.PI / 2f, (float)Math.PI / 2f));
            return new Vector2(m_border.Left + res, m_border.Bottom);
        }
    }
}
