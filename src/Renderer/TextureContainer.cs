/*
 * Keeps one Texture2D per name, loaded from a png file under the root passed to Initialize, which
 * must run before any request. GetImage wraps a rectangle of a page in a new SpriteImage each
 * time, so images share the page but can be changed on their own. The GetSprite overloads place
 * such an image at a position and depth. They default to the camera at depth 1, or to the whole
 * page.
 */
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Renderer
{
    /// <summary>
    /// Loads each sprite page once from Content/&lt;name&gt;.png and hands out images and sprites of it.
    /// </summary>
    public static class TextureContainer
    {
        static GraphicsDevice m_device;
        static string m_contentRoot;
        static Dictionary<string, Texture2D> m_pages = new Dictionary<string, Texture2D>();

        public static void Initialize(GraphicsDevice device, string contentRoot)
        {
            m_device = device;
            m_contentRoot = contentRoot;
        }

        static Texture2D GetPage(string name)
        {
            Texture2D page;
            if (!m_pages.TryGetValue(name, out page))
            {
                // Alpha is premultiplied to suit SpriteBatch's AlphaBlend and Additive states and
                // SpriteInstance's Color * Alpha tint.
                page = Texture2D.FromFile(m_device, Path.Combine(m_contentRoot, name + ".png"), DefaultColorProcessors.PremultiplyAlpha);
                page.Name = name;
                m_pages[name] = page;
            }
            return page;
        }

        public static SpriteImage GetImage(string page, Rectangle rect)
        {
            return new SpriteImage(GetPage(page), rect);
        }

        public static SpriteInstance GetSprite(string page, Rectangle rect, Vector2 position, float depth)
        {
            return new SpriteInstance(GetImage(page, rect), position, depth);
        }

        /// <summary>
        /// At the camera, as a background.
        /// </summary>
        public static SpriteInstance GetSprite(string page, Rectangle rect)
        {
            // Depth 1 keeps it beneath menu text, which defaults to depth 1000.
            return GetSprite(page, rect, SceneRenderer.GetCameraPosition(), 1f);
        }

        /// <summary>
        /// The whole page.
        /// </summary>
        public static SpriteInstance GetSprite(string page, Vector2 position, float depth)
        {
            // Bounds covers the whole texture.
            return GetSprite(page, GetPage(page).Bounds, position, depth);
        }
    }
}
