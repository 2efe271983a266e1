using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Renderer
{
    /// <summary>
    /// Collects the sprites and text of a frame and renders them sorted by depth, higher on top.
    /// World units are pixels with Y down, and the camera's position is the centre of the screen.
    /// </summary>
    public static class SceneRenderer
    {
        /// <summary>
        /// Menu text without a depth of its own goes above the backgrounds and figures.
        /// </summary>
        const float TEXT_DEPTH = 1000f;

        struct DrawCall
        {
            public float Depth;
            public bool Additive;
            public Action<SpriteBatch> Draw;
        }

        static SpriteBatch m_batch;
        static List<DrawCall> m_calls = new List<DrawCall>();

        public static void Initialize(GraphicsDevice device)
        {
            m_batch = new SpriteBatch(device);
        }

        public static Vector2 GetCameraPosition()
        {
            return Vector2.Zero;
        }

        public static Vector2 GetScreenDim()
        {
            return new Vector2(1280f, 800f);
        }

        public static Vector2 GetStringWidth(SpriteFont font, string text)
        {
            return font.MeasureString(text);
        }

        static void Add(float depth, bool additive, Action<SpriteBatch> draw)
        {
            m_calls.Add(new DrawCall { Depth = depth, Additive = additive, Draw = draw });
        }

        public static void DrawSprite(Texture2D page, Vector2 position, Rectangle source, Color color, float rotation,
            Vector2 origin, Vector2 scale, float depth, bool additive)
        {
            Add(depth, additive, batch => batch.Draw(page, position, source, color, rotation, origin, scale, SpriteEffects.None, 0f));
        }

        /// <summary>
        /// Position is the text's top-left corner.
        /// </summary>
        public static void DrawString(SpriteFont font, string text, Vector2 position, Color color, Vector2 scale, float depth)
        {
            Add(depth, false, batch => batch.DrawString(font, text, position, color, 0f, Vector2.Zero, scale, SpriteEffects.None, 0f));
        }

        public static void DrawString(SpriteFont font, string text, Vector2 position, Color color, float depth)
        {
            DrawString(font, text, position, color, Vector2.One, depth);
        }

        /// <summary>
        /// Position is the text's centre.
        /// </summary>
        public static void DrawStringCentered(SpriteFont font, string text, Vector2 position, Color color, Vector2 scale, float depth = TEXT_DEPTH)
        {
            DrawString(font, text, position - font.MeasureString(text) * scale / 2f, color, scale, depth);
        }

        public static void DrawStringCentered(SpriteFont font, string text, Vector2 position, Color color, float depth = TEXT_DEPTH)
        {
            DrawStringCentered(font, text, position, color, Vector2.One, depth);
        }

        /// <summary>
        /// Draws everything collected since the last call, lowest depth first, and forgets it.
        /// </summary>
        public static void Render()
        {
            Matrix camera = Matrix.CreateTranslation(new Vector3(GetScreenDim() / 2f - GetCameraPosition(), 0f));
            bool? additive = null;
            foreach (DrawCall call in m_calls.OrderBy(c => c.Depth))
            {
                if (call.Additive != additive)
                {
                    if (additive != null)
                    {
                        m_batch.End();
                    }
                    additive = call.Additive;
                    m_batch.Begin(SpriteSortMode.Deferred, call.Additive ? BlendState.Additive : BlendState.AlphaBlend,
                        null, null, null, null, camera);
                }
                call.Draw(m_batch);
            }
            if (additive != null)
            {
                m_batch.End();
            }
            m_calls.Clear();
        }
    }
}
