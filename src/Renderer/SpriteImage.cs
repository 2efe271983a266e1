using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Renderer
{
    /// <summary>
    /// A rectangle of a sprite page. Each image is its own copy, so moving one leaves the others.
    /// </summary>
    public class SpriteImage
    {
        Texture2D m_page;
        Rectangle m_rect;

        public SpriteImage(Texture2D page, Rectangle rect)
        {
            m_page = page;
            m_rect = rect;
        }

        public Texture2D GetSpritePage()
        {
            return m_page;
        }

        public Rectangle GetPageRect()
        {
            return m_rect;
        }

        public int Y
        {
            get { return m_rect.Y; }
            set { m_rect.Y = value; }
        }

        public int Width
        {
            get { return m_rect.Width; }
        }

        public int Height
        {
            get { return m_rect.Height; }
            set { m_rect.Height = value; }
        }
    }
}
