/*
 * Builds and animates a small layered character sprite: a torso, head, two arms and two legs, each
 * with a shadow copy and an optional tinted clothing overlay. Sprite-sheet regions for heads and
 * bodies are loaded once into static fields on the first construction. Init then assembles the
 * sprites for each instance, picking a male or female body at random for non-player figures, while
 * the player uses fixed regions. Callers move the figure through Position and Rotation, which only
 * touch the torso; Update then places the head, limbs, shadows, clothing, bra and undies relative
 * to it, and Draw renders them. Strip fades the clothing overlays out over later Update calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Renderer;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MathTools;

namespace GameComp
{
    /// <summary>
    /// Parts live in three parallel lists indexed 0 torso, 1 head, 2 left arm, 3 right arm, 4 left
    /// leg, 5 right leg. Update and Draw walk them by the same index, so the lists must stay the
    /// same length.
    /// </summary>
    public class Outfit
    {
        /// <summary>
        /// Multiplier applied to widths and origins in Init; at 1.0 sizes come out unchanged.
        /// </summary>
        private const float SCALED = 1.0f;

        /// <summary>
        /// Static image tables shared by every instance; filled by the first constructor call and
        /// reused afterwards.
        /// </summary>
        private static List<SpriteImage> m_maleHeads;
        private static List<SpriteImage> m_maleHeadsShadows;

        private static List<SpriteImage> m_femaleHeads;
        private static List<SpriteImage> m_femaleHeadsShadows;

        private static SpriteImage m_maleBody, m_femaleBody, m_limb;
        private static SpriteImage m_maleBodyShadow, m_femaleBodyShadow;
        /// <summary>
        /// Sprites owned by each instance; m_shadows[i] and m_outfit[i] mirror m_bodyParts[i].
        /// </summary>
        private List<SpriteInstance> m_bodyParts;
        private List<SpriteInstance> m_shadows;

        /// <summary>
        /// Holds null at index 1 (head) and at every index when unclothed, and entries turn null as
        /// stripping fades them.
        /// </summary>
        private List<SpriteInstance> m_outfit;

        /// <summary>
        /// Milliseconds accumulated across Update calls; drives the sine sway of head and arms.
        /// </summary>
        private int m_iTimer;
        /// <summary>
        /// Random phase offsets in 0..2π so figures created together do not sway in step.
        /// </summary>
        private float m_startHead, m_startLeftArm, m_startRightArm;

        private bool m_player;
        /// <summary>
        /// Once set by Strip it stays set; nothing in this class resets it.
        /// </summary>
        private bool m_bStripping;

        /// <summary>
        /// Points at m_savedBra for female non-player bodies and is null otherwise, so drawing and
        /// coloring check it first.
        /// </summary>
        private SpriteInstance m_bra;

        private SpriteInstance m_undies;

        private bool m_bClothed;
        /// <summary>
        /// Created once for non-players and reused whenever Init picks a female body.
        /// </summary>
        private SpriteInstance m_savedBra;

        /// <summary>
        /// Built once per non-player; Init chooses which one m_undies refers to. Never created for
        /// the player.
        /// </summary>
        private SpriteInstance m_maleUndies, m_femaleUndies;

        /// <summary>
        /// Base draw depth; every part's depth is this plus or minus a small offset.
        /// </summary>
        private float depth;

        /// <summary>
        /// clothed decides whether Init builds outfit overlays; isPlayer selects fixed player
        /// sprites and skips undies.
        /// </summary>
        public Outfit( bool isPlayer, bool clothed )
        {
            m_bClothed = clothed;

            m_player = isPlayer;
            m_startHead = RandomGen.GetRand( 0, MathHelper.TwoPi );
            m_startLeftArm = RandomGen.GetRand( 0, MathHelper.TwoPi );
            m_startRightArm = RandomGen.GetRand( 0, MathHelper.TwoPi );

            // Static tables load only on the first construction. m_maleHeads is the only guard, so
            // all statics must be filled inside this one block.
            if ( m_maleHeads == null )
            {
                m_maleHeads = new List<SpriteImage>();
                m_femaleHeads = new List<SpriteImage>();

                m_maleHeads.Add(
                    TextureContainer.GetImage( "images/spritesheet",
                    new Rectangle( 19, 14, 42, 39 ) ) );
                m_maleHeads.Add(
                    TextureContainer.GetImage( "images/spritesheet",
                    new Rectangle( 83, 14, 42, 39 ) ) );
                m_maleHeads.Add(
                    TextureContainer.GetImage( "images/spritesheet",
                    new Rectangle( 142, 14, 45, 39 ) ) );
                m_maleHeads.Add(
                    TextureContainer.GetImage( "images/spritesheet",
                    new Rectangle( 19, 61, 42, 42 ) ) );
                m_maleHeads.Add(
                    TextureContainer.GetImage( "images/spritesheet",
                    new Rectangle( 83, 64, 42, 39 ) ) );
                m_maleHeads.Add(
                    TextureContainer.GetImage( "images/spritesheet",
                    new Rectangle( 145, 60, 38, 43 ) ) );
                m_maleHeads.Add(
                    TextureContainer.GetImage( "images/spritesheet",
                    new Rectangle( 82, 243, 44, 38 ) ) );

                //------
                m_femaleHeads.Add(
                    TextureContainer.GetImage( "images/spritesheet",
                    new Rectangle( 10, 116, 62, 41 ) ) );
                m_femaleHeads.Add(
                    TextureContainer.GetImage( "images/spritesheet",
                    new Rectangle( 77, 119, 56, 38 ) ) );
                m_femaleHeads.Add(
                    TextureContainer.GetImage( "images/spritesheet",
                    new Rectangle( 140, 119, 48, 38 ) ) );
                m_femaleHeads.Add(
                    TextureContainer.GetImage( "images/spritesheet",
                    new Rectangle( 14, 178, 52, 40 ) ) );
                m_femaleHeads.Add(
                    TextureContainer.GetImage( "images/spritesheet",
                    new Rectangle( 84, 175, 40, 43 ) ) );
                m_femaleHeads.Add(
                    TextureContainer.GetImage( "images/spritesheet",
                    new Rectangle( 135, 172, 58, 46 ) ) );
                m_femaleHeads.Add(
                    TextureContainer.GetImage( "images/spritesheet",
                    new Rectangle( 141, 238, 47, 43 ) ) );

                //------

                m_maleBody =
                    TextureContainer.GetImage( "images/spritesheet",
                    new Rectangle( 66, 322, 26, 27 ) );
                m_femaleBody =
                    TextureContainer.GetImage( "images/spritesheet",
                    new Rectangle( 105, 320, 26, 29 ) );

                // Each shadow image copies the page and rectangle of its matching head, then moves
                // the rectangle 406 pixels down on that page. Shadow i thus lines up with head i,
                // letting Init use the same random index for both.
                m_maleHeadsShadows = new List<SpriteImage>();
                m_femaleHeadsShadows = new List<SpriteImage>();
                for ( int i = 0; i < m_maleHeads.Count; i++ )
                {
                    m_maleHeadsShadows.Add( TextureContainer.GetImage(
                        m_maleHeads[i].GetSpritePage().Name,
                        m_maleHeads[i].GetPageRect() ) );
                    m_maleHeadsShadows[i].Y += 406;
                }

                for ( int i = 0; i < m_femaleHeads.Count; i++ )
                {
                    m_femaleHeadsShadows.Add( TextureContainer.GetImage(
                        m_femaleHeads[i].GetSpritePage().Name,
                        m_femaleHeads[i].GetPageRect() ) );
                    m_femaleHeadsShadows[i].Y += 406;
                }

                // Body shadows use the same 406-pixel downward shift as the head shadows.
                m_maleBodyShadow = TextureContainer.GetImage(
                    m_maleBody.GetSpritePage().Name,
                    m_maleBody.GetPageRect() );
                m_maleBodyShadow.Y += 406;
                m_femaleBodyShadow = TextureContainer.GetImage(
                    m_femaleBody.GetSpritePage().Name,
                    m_femaleBody.GetPageRect() );
                m_femaleBodyShadow.Y += 406;

                // One limb region serves both arms and legs for non-player figures.
                m_limb = TextureContainer.GetImage( "images/spritesheet",
                    new Rectangle( 34, 325, 15, 21 ) );
            }

            // Lists start empty; Init fills them, and for non-players an empty body list is what
            // tells Init to build parts.
            m_bodyParts = new List<SpriteInstance>();
            m_shadows = new List<SpriteInstance>();
            m_outfit = new List<SpriteInstance>();

            // The player stays at 100; each non-player gets 100 minus 5..10, e.g. 100 - 7.3 =
            // 92.7. This places non-players at depths distinct from the player and usually from
            // each other.
            depth = 100f;
            if ( !m_player )
            {
                depth -= RandomGen.GetRand( 5f, 10f );
            }

            Init();
        }

        /// <summary>
        /// Can be called again to re-roll a figure: it clears the outfit list and rebuilds colors
        /// and overlays. The player rebuilds all parts each time. Non-players build limbs, shadows,
        /// bra and undies only on the first call; later calls just swap torso and head images.
        /// </summary>
        public void Init()
        {
            m_outfit.Clear();

            // True when the random value in 0..1 falls below 0.5. The player's parts ignore it,
            // but it is still used below to pick m_undies.
            bool maleBody = RandomGen.GetRand( 0, 1 ) < 0.5f;

            // Player parts come from fixed sheet regions, so body and head never vary between
            // calls.
            if ( m_player )
            {
                m_bodyParts.Clear();
                m_shadows.Clear();
                // body
                m_bodyParts.Add( TextureContainer.GetSprite( "images/spritesheet",
                    new Rectangle( 211, 71, 32, 27 ), Vector2.Zero, depth ) );
                // head
                m_bodyParts.Add( TextureContainer.GetSprite( "images/spritesheet",
                    new Rectangle( 209, 17, 37, 40 ), Vector2.Zero, depth + 0.01f ) );
                // Head and arms get an origin of half their height on Y, while the legs get the
                // negative of that. Upper limbs and legs are therefore offset in opposite Y
                // directions from the point Update places them at.
                m_bodyParts.Last().Origin
                    = new Vector2( 0, m_bodyParts.Last().SurfaceScale.Y / 2 );
                // left arm
                m_bodyParts.Add( TextureContainer.GetSprite( "images/spritesheet",
                    new Rectangle( 34, 325, 15, 21 ), Vector2.Zero, depth - 0.01f ) );
                m_bodyParts.Last().Origin
                    = new Vector2( 0, m_bodyParts.Last().SurfaceScale.Y / 2 );
                // right arm
                m_bodyParts.Add( TextureContainer.GetSprite( "images/spritesheet",
                    new Rectangle( 34, 325, 15, 21 ), Vector2.Zero, depth - 0.01f ) );
                m_bodyParts.Last().Origin
                    = new Vector2( 0, m_bodyParts.Last().SurfaceScale.Y / 2 );
                // left leg
                m_bodyParts.Add( TextureContainer.GetSprite( "images/spritesheet",
                    new Rectangle( 211, 114, 15, 21 ), Vector2.Zero, depth - 0.01f ) );
                m_bodyParts.Last().Origin
                    = new Vector2( 0, -m_bodyParts.Last().SurfaceScale.Y / 2 );
                // right leg
                m_bodyParts.Add( TextureContainer.GetSprite( "images/spritesheet",
                    new Rectangle( 211, 114, 15, 21 ), Vector2.Zero, depth - 0.01f ) );
                m_bodyParts.Last().Origin
                    = new Vector2( 0, -m_bodyParts.Last().SurfaceScale.Y / 2 );

                // Six shadows, one per part. Each copies its part's rectangle moved 406 pixels
                // down, sits 0.001 below the part's depth and shares its origin.
                // RecalcTexCoordinates must follow the rectangle change so the sprite samples the
                // moved region.
                for ( int i = 0; i < 6; i++ )
                {
                    m_shadows.Add( TextureContainer.GetSprite( "images/spritesheet",
                        m_bodyParts[i].GetSpriteImage().GetPageRect(),
                        Vector2.Zero, m_bodyParts[i].Depth - 0.001f ) );
                    m_shadows[i].GetSpriteImage().Y += 406;
                    m_shadows[i].RecalcTexCoordinates();
                    m_shadows[i].Origin = m_bodyParts[i].Origin;
                }
            }
            else
            {
                // only create bodyparts the first time
                if ( m_bodyParts.Count == 0 )
                {
                    // The bra overlay sits 0.00001 above the base depth, just over the torso.
                    m_savedBra = TextureContainer.GetSprite( "images/spritesheet",
                        new Rectangle( 194, 320, 26, 29 ), Vector2.Zero, depth + 0.00001f );

                    // Placeholder sprites with no image reserve slots 0 and 1 (torso and head),
                    // which Initialize fills each time Init runs.
                    for ( int i = 0; i < 6; i++ )
                    {
                        m_bodyParts.Add( new SpriteInstance( null, Vector2.Zero, 0 ) );
                        m_shadows.Add( new SpriteInstance( null, Vector2.Zero, 0 ) );
                    }

                    // body and head are set up below

                    // left arm 
                    m_bodyParts[2].Initialize( m_limb, Vector2.Zero, depth - 0.01f );
                    m_bodyParts[2].Origin
                        = new Vector2( 0, m_bodyParts[2].SurfaceScale.Y / 2 );
                    // right arm 
                    m_bodyParts[3].Initialize( m_limb, Vector2.Zero, depth - 0.01f );
                    m_bodyParts[3].Origin
                        = new Vector2( 0, m_bodyParts[3].SurfaceScale.Y / 2 );
                    // left leg
                    m_bodyParts[4].Initialize( m_limb, Vector2.Zero, depth - 0.01f );
                    m_bodyParts[4].Origin
                        = new Vector2( 0, -m_bodyParts[4].SurfaceScale.Y / 2 );
                    // right leg
                    m_bodyParts[5].Initialize( m_limb, Vector2.Zero, depth - 0.01f );
                    m_bodyParts[5].Origin
                        = new Vector2( 0, -m_bodyParts[5].SurfaceScale.Y / 2 );

                    // Shadows for the limbs only; torso and head shadows depend on the random body
                    // choice and are set below.
                    for ( int i = 2; i < 6; i++ )
                    {
                        m_shadows[i] = TextureContainer.GetSprite( "images/spritesheet",
                            m_bodyParts[i].GetSpriteImage().GetPageRect(),
                            Vector2.Zero, m_bodyParts[i].Depth - 0.001f );
                        m_shadows[i].GetSpriteImage().Y += 406;
                        m_shadows[i].RecalcTexCoordinates();
                        m_shadows[i].Origin = m_bodyParts[i].Origin;
                    }

                    // Undies start from the torso rectangle moved 39 down, then cut 22 from the
                    // top: the male torso is 27 tall, so the strip is 5 pixels high. The origin
                    // moves 11.5 and the surface height drops 22 to match the cut.
                    m_maleUndies =
                        TextureContainer.GetSprite( "images/spritesheet", m_maleBody.GetPageRect(), Vector2.Zero, 0 );
                    m_maleUndies.GetSpriteImage().Y += 39;
                    m_maleUndies.GetSpriteImage().Y += 22;
                    m_maleUndies.GetSpriteImage().Height -= 22;
                    m_maleUndies.Origin -= new Vector2( 0, 11.5f );
                    m_maleUndies.SurfaceScale -= new Vector2( 0, 22 );

                    // Same cut for the female torso: 29 tall minus 24 leaves a 5-pixel strip, with
                    // the origin moved 12.5.
                    m_femaleUndies =
                        TextureContainer.GetSprite( "images/spritesheet", m_femaleBody.GetPageRect(), Vector2.Zero, 0 );
                    m_femaleUndies.GetSpriteImage().Y += 39;
                    m_femaleUndies.GetSpriteImage().Y += 24;
                    m_femaleUndies.GetSpriteImage().Height -= 24;
                    m_femaleUndies.Origin -= new Vector2( 0, 12.5f );
                    m_femaleUndies.SurfaceScale -= new Vector2( 0, 24 );
                }

                // Torso, head and their shadows are re-initialized on every call, so re-running
                // Init can switch a non-player between body types.
                if ( maleBody )
                {
                    m_bodyParts[0].Initialize( m_maleBody,
                        Vector2.Zero, depth );
                    // The float is truncated to an index. The same index selects the matching head
                    // shadow, since both tables were built in the same order.
                    int head = (int) RandomGen.GetRand( 0, m_maleHeads.Count );
                    m_bodyParts[1].Initialize( m_maleHeads[head],
                        Vector2.Zero, depth + 0.01f );
                    m_shadows[0].Initialize( m_maleBodyShadow, Vector2.Zero,
                        m_bodyParts[0].Depth - 0.001f );
                    m_shadows[1].Initialize( m_maleHeadsShadows[head], Vector2.Zero,
                        m_bodyParts[1].Depth - 0.001f );

                    m_bodyParts[1].Origin
                        = new Vector2( 0, m_bodyParts[1].SurfaceScale.Y / 2 );

                    // Male bodies get no bra; Update, Draw and the Color setter skip a null m_bra.
                    m_bra = null;
                }
                else
                {
                    m_bodyParts[0].Initialize( m_femaleBody,
                        Vector2.Zero, depth );
                    int head = (int) RandomGen.GetRand( 0, m_femaleHeads.Count );
                    m_bodyParts[1].Initialize( m_femaleHeads[head],
                        Vector2.Zero, depth + 0.01f );
                    m_shadows[0].Initialize( m_femaleBodyShadow, Vector2.Zero,
                        m_bodyParts[0].Depth - 0.001f );
                    m_shadows[1].Initialize( m_femaleHeadsShadows[head], Vector2.Zero,
                        m_bodyParts[1].Depth - 0.001f );

                    m_bodyParts[1].Origin
                        = new Vector2( 0, m_bodyParts[1].SurfaceScale.Y / 2 );

                    m_bra = m_savedBra;
                }

                // make sure body is wide enough to attach arms properly, and
                // next, randomly expand the width
                float scale = RandomGen.GetRand( 1, 1.2f );
                // Widens the torso by a random factor of 1..1.2 while keeping its height; e.g. a
                // 26-wide male torso becomes 26..31.2. Arm and leg offsets in Update are derived
                // from this width, so the limbs follow.
                m_bodyParts[0].SurfaceScale = new Vector2(
                    m_bodyParts[0].SurfaceScale.X * scale,
                    m_bodyParts[0].SurfaceScale.Y );
            }

            // The player never gets undies; Draw and Update guard with !m_player before touching
            // them.
            if ( m_player )
            {
                m_undies = null;
            }

            // Two random colors: the first tints the torso and arm overlays, the second the legs.
            Color outfitColor1 = new Color(
                RandomGen.GetRand( 0.0f, 1.0f ),
                RandomGen.GetRand( 0.0f, 1.0f ),
                RandomGen.GetRand( 0.0f, 1.0f ) );
            Color outfitColor2 = new Color(
                RandomGen.GetRand( 0.0f, 1.0f ),
                RandomGen.GetRand( 0.0f, 1.0f ),
                RandomGen.GetRand( 0.0f, 1.0f ) );
            // Adds exactly one outfit entry per part index, keeping m_outfit aligned with
            // m_bodyParts; Update and Draw index m_outfit by the same i.
            for ( int i = 0; i < m_bodyParts.Count; i++ )
            {
                // Syncs shadow origins for every part here. This includes the torso and head
                // shadows, which the non-player path initializes without setting an origin.
                m_shadows[i].Origin = m_bodyParts[i].Origin;

                // creates an outfit for shading
                if ( m_bClothed )
                {
                    // The head has no clothing overlay; a null keeps index 1 occupied.
                    if ( i == 1 )
                    {
                        m_outfit.Add( null );
                    }
                    else
                    {
                        // Each overlay copies the part's rectangle 39 pixels lower on the page and
                        // sits 0.0001 above the part. It takes the part's origin and surface size,
                        // including the torso's random widening.
                        m_outfit.Add(
                            TextureContainer.GetSprite( "images/spritesheet",
                            m_bodyParts[i].GetSpriteImage().GetPageRect(),
                            Vector2.Zero, m_bodyParts[i].Depth + 0.0001f ) );
                        m_outfit[i].GetSpriteImage().Y += 39;

                        m_outfit[i].Origin = m_bodyParts[i].Origin;
                        m_outfit[i].SurfaceScale = m_bodyParts[i].SurfaceScale;
                        m_outfit[i].RecalcTexCoordinates();

                        // Indices 0, 2 and 3 (torso and arms) get the first color; 4 and 5 (legs)
                        // get the second.
                        if ( i < 4 )
                        {
                            m_outfit[i].Color = outfitColor1;
                        }
                        else
                        {
                            m_outfit[i].Color = outfitColor2;
                        }
                    }
                }
                else
                {
                    m_outfit.Add( null );
                }
            }
            // The torso shadow matches the widened torso; limb and head shadows keep their own
            // sizes.
            m_shadows[0].SurfaceScale = m_bodyParts[0].SurfaceScale;

            // scale stuff
            for ( int i = 0; i < m_bodyParts.Count; i++ )
            {
                // The count check guards the index, and null entries (head, unclothed) are
                // skipped.
                if (( m_outfit.Count > i ) && ( m_outfit[i] != null ))
                {
                    m_outfit[i].WidthScale *= SCALED;
                    m_outfit[i].Origin *= SCALED;
                }
                m_bodyParts[i].WidthScale *= SCALED;
                m_bodyParts[i].Origin *= SCALED;

                m_shadows[i].WidthScale *= SCALED;
                m_shadows[i].Origin *= SCALED;
            }

            // For the player both undies fields are null, so this leaves m_undies null.
            if ( maleBody )
            {
                m_undies = m_maleUndies;
            }
            else
            {
                m_undies = m_femaleUndies;
            }

            // Undies sit just above the torso and take its widened X size while keeping their own
            // 5-pixel height.
            if ( !m_player )
            {
                m_undies.Depth = m_bodyParts[0].Depth + 0.00001f;
                m_undies.SurfaceScale = new Vector2( m_bodyParts[0].SurfaceScale.X,
                    m_undies.SurfaceScale.Y );
                m_undies.RecalcTexCoordinates();
            }

            // The bra takes the full widened torso size.
            if ( m_bra != null )
            {
                m_bra.SurfaceScale = m_bodyParts[0].SurfaceScale;
            }


            // Setting Color pushes white to every part, the bra and the undies. Rotation resets
            // only the torso, and Update carries it to the rest.
            this.Color = Color.White;
            this.Rotation = 0;

        }

        /// <summary>
        /// Only sets the flag; the fading happens in later Update calls.
        /// </summary>
        public void Strip()
        {
            m_bStripping = true;
        }

        /// <summary>
        /// Call after Position or Rotation changes and before Draw. Only the torso holds the
        /// figure's position and rotation; every other sprite is placed from it here.
        /// </summary>
        public void Update( TimeTracker gameTime )
        {
            if ( m_bStripping )
            {
                for ( int i = 0; i < m_outfit.Count; i++ )
                {
                    if ( m_outfit[i] != null )
                    {
                        // Fades by 2 alpha per second of frame time, so an overlay at alpha 1
                        // fades in about half a second. An entry whose alpha reaches 0 is replaced
                        // with null, so later loops and Draw skip it.
                        m_outfit[i].Alpha -= ( gameTime.FractionOfSecond * 2.0f );
                        if ( m_outfit[i].Alpha == 0f )
                        {
                            m_outfit[i] = null;
                        }
                    }
                }
            }

            // The head uses this total divided by 400 and the arms divided by 700. That gives a
            // head sway period of about 2513 ms and an arm period of about 4398 ms.
            m_iTimer += gameTime.ElapsedMilli;
            Vector2 diff;

            // head
            diff = -new Vector2( 0, m_bodyParts[0].SurfaceScale.Y / 2 - 7 );
            // The head sits above the torso center by half the torso height minus 7, rotated by
            // the torso's rotation. For a 27-tall torso the offset is (0, -6.5). Head sway is
            // ±0.15 radians.
            diff = VectorTools.Rotate( diff, m_bodyParts[0].Rotation );
            m_bodyParts[1].Rotation
                = (float) Math.Sin( m_startHead + m_iTimer / 400f ) * 0.15f;
            m_bodyParts[1].Position = m_bodyParts[0].Position + diff;

            // arms
            m_bodyParts[2].Rotation = -0.8f
                + (float) Math.Sin( m_startLeftArm + m_iTimer / 700f ) * 0.25f;
            m_bodyParts[3].Rotation = 0.8f
                + (float) Math.Sin( m_startRightArm + m_iTimer / 700f ) * 0.25f;
            // Arms rest at -0.8 and +0.8 radians with ±0.25 sway, and attach 5 in from each torso
            // side and 3 up. A torso 28.6 wide puts them at x = ±9.3.
            diff = new Vector2( -m_bodyParts[0].SurfaceScale.X / 2 + 5, -3 );
            diff = VectorTools.Rotate( diff, m_bodyParts[0].Rotation );
            m_bodyParts[2].Position = m_bodyParts[0].Position + diff;
            diff = new Vector2( m_bodyParts[0].SurfaceScale.X / 2 - 5, -3 );
            diff = VectorTools.Rotate( diff, m_bodyParts[0].Rotation );
            m_bodyParts[3].Position = m_bodyParts[0].Position + diff;

            // legs
            diff = new Vector2(
                -m_bodyParts[0].SurfaceScale.X / 2 + 7,
                m_bodyParts[0].SurfaceScale.Y / 2 - 10 );
            // Legs attach 7 in from each side and half the height minus 10 below center; a 27-tall
            // torso gives y = 3.5.
            diff = VectorTools.Rotate( diff, m_bodyParts[0].Rotation );
            m_bodyParts[4].Position = m_bodyParts[0].Position + diff;
            diff = new Vector2(
                m_bodyParts[0].SurfaceScale.X / 2 - 7,
                m_bodyParts[0].SurfaceScale.Y / 2 - 10 );
            diff = VectorTools.Rotate( diff, m_bodyParts[0].Rotation );
            m_bodyParts[5].Position = m_bodyParts[0].Position + diff;
            // Legs have no swing of their own; zeroing them each frame stops the torso rotation
            // added below from piling up across calls.
            m_bodyParts[4].Rotation = 0;
            m_bodyParts[5].Rotation = 0;

            // Each player leg moves 2 pixels toward the center; e.g. a 32-wide torso puts the legs
            // at x = ±7 instead of ±9.
            if ( m_player )
            {
                m_bodyParts[4].Position += new Vector2( 2, 0 );
                m_bodyParts[5].Position -= new Vector2( 2, 0 );
            }

            // Turns the rotations set above into rotations that include the torso's. It must run
            // last: head and arms are recomputed and legs zeroed each frame before the torso's
            // rotation is added.
            for ( int i = 1; i < m_bodyParts.Count; i++ )
            {
                m_bodyParts[i].Rotation += m_bodyParts[0].Rotation;
            }

            // Shadows trail their parts by (2, 2) with the same rotation, and clothing overlays
            // sit exactly on their parts. m_outfit is indexed by the same i, relying on Init
            // having made it as long as m_shadows.
            for ( int i = 0; i < m_shadows.Count; i++ )
            {
                if ( m_shadows[i] != null )
                {
                    m_shadows[i].Position = m_bodyParts[i].Position + new Vector2( 2, 2 );
                    m_shadows[i].Rotation = m_bodyParts[i].Rotation;

                    if ( m_outfit[i] != null )
                    {
                        m_outfit[i].Position = m_bodyParts[i].Position;
                        m_outfit[i].Rotation = m_bodyParts[i].Rotation;
                    }
                }
            }

            // Bra and undies follow the torso's position and rotation directly.
            if ( m_bra != null )
            {
                m_bra.Position = m_bodyParts[0].Position;
                m_bra.Rotation = m_bodyParts[0].Rotation;
            }

            if ( !m_player )
            {
                m_undies.Position = m_bodyParts[0].Position;
                m_undies.Rotation = m_bodyParts[0].Rotation;
            }
        }

        /// <summary>
        /// The getter reads the torso color. The setter tints all six parts and, for non-players,
        /// the saved bra and both undies sprites; clothing overlays and shadows keep their own
        /// colors.
        /// </summary>
        public Color Color
        {
            get { return m_bodyParts[0].Color; }
            set
            {
                for ( int i = 0; i < m_bodyParts.Count; i++ )
                {
                    m_bodyParts[i].Color = value;
                }
                // just need to test against a single savedBra, the rest will
                // follow
                if ( m_savedBra != null )
                {
                    m_savedBra.Color = value;
                    m_maleUndies.Color = value;
                    m_femaleUndies.Color = value;
                }
                // this can also be null so needs to be tested
                if ( m_bra != null )
                {
                    m_bra.Color = value;
                }
            }
        }

        /// <summary>
        /// Rotation and Position get or set only the torso; Update derives the other parts from it.
        /// </summary>
        public float Rotation
        {
            get { return m_bodyParts[0].Rotation; }
            set { m_bodyParts[0].Rotation = value; }
        }

        public Vector2 Position
        {
            get { return m_bodyParts[0].Position; }
            set { m_bodyParts[0].Position = value; }
        }

        /// <summary>
        /// For each index, the part, its shadow and its outfit are drawn in that order, then the
        /// bra and, for non-players, the undies. Each sprite carries the depth Init gave it.
        /// </summary>
        public void Draw( TimeTracker gameTime )
        {
            for ( int i = 0; i < m_bodyParts.Count; i++ )
            {
                if ( m_bodyParts[i] != null )
                {
                    m_bodyParts[i].Draw( gameTime );
                }
                if ( m_shadows[i] != null )
                {
                    m_shadows[i].Draw( gameTime );
                }
                // Outfit entries are null for the head, for unclothed figures and for overlays
                // removed after stripping.
                if ( m_outfit[i] != null )
                {
                    m_outfit[i].Draw( gameTime );
                }
            }

            if ( m_bra != null )
            {
                m_bra.Draw( gameTime );
            }

            // The player has no undies, so m_undies is only drawn for non-players.
            if ( !m_player )
            {
                m_undies.Draw( gameTime );
            }
        }
    }
}
