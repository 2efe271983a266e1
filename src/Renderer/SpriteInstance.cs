using Microsoft.Xna.Framework;

namespace Renderer
{
    /// <summary>
    /// One placed copy of an image. Position is the pivot in the world and Origin the pivot's
    /// offset from the sprite's centre; SurfaceScale is the drawn size.
    /// </summary>
    public class SpriteInstance
    {
        SpriteImage m_image;
        Rectangle m_texCoordinates;
        float m_fAlpha = 1f;

        public SpriteInstance(SpriteImage image, Vector2 position, float depth)
        {
            Color = Color.White;
            Initialize(image, position, depth);
        }

        /// <summary>
        /// Puts a new image in place at its own size; a null image leaves an empty slot.
        /// </summary>
        public void Initialize(SpriteImage image, Vector2 position, float depth)
        {
            m_image = image;
            Position = position;
            Depth = depth;
            if (image != null)
            {
                SurfaceScale = new Vector2(image.Width, image.Height);
                RecalcTexCoordinates();
            }
        }

        public Vector2 Position { get; set; }

        public Vector2 Origin { get; set; }

        public Vector2 SurfaceScale { get; set; }

        public float WidthScale
        {
            get { return SurfaceScale.X; }
            set { SurfaceScale = new Vector2(value, SurfaceScale.Y); }
        }

        public float Rotation { get; set; }

        public float Depth { get; set; }

        public Color Color { get; set; }

        public float Alpha
        {
            get { return m_fAlpha; }
            set { m_fAlpha = MathHelper.Clamp(value, 0f, 1f); }
        }

        public bool Additive { get; set; }

        public SpriteImage GetSpriteImage()
        {
            return m_image;
        }

        /// <summary>
        /// Takes the image's current rectangle as the part of the page to draw.
        /// </summary>
        public void RecalcTexCoordinates()
        {
            m_texCoordinates = m_image.GetPageRect();
        }

        public void Draw(TimeTracker gameTime)
        {
            Vector2 texSize = new Vector2(m_texCoordinates.Width, m_texCoordinates.Height);
            Vector2 scale = SurfaceScale / texSize;
            SceneRenderer.DrawSprite(m_image.GetSpritePage(), Position, m_texCoordinates, Color * Alpha, Rotation,
                texSize / 2f + Origin / scale, scale, Depth, Additive);
        }
    }
}
