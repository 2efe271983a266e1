using Microsoft.Xna.Framework;
using Renderer;

namespace GameComp
{
    /// <summary>
    /// Bystander that wears an outfit until it is stripped. When the outfit is worn, Naked is
    /// false.
    /// </summary>
    public class Ascender
    {
        public bool Naked;
        Outfit m_outfit;

        Vector2 m_vVel;
        internal Vector2 Vel
        {
            get
            {
                return m_vVel;
            }
            set
            {
                m_vVel = value;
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

        public Ascender(bool original = true)
        {
            Naked = !original;
            // The second argument is the opposite of the one Player passes to Outfit.
            m_outfit = new Outfit(original, true);
            m_outfit.Position = new Vector2(50, 50);
            m_vVel = new Vector2();
        }

        public void Draw(TimeTracker gameTime)
        {
            m_outfit.Draw(gameTime);
        }

        /// <summary>
        /// Once stripped, TitleScreen stops applying gravity to this bystander.
        /// </summary>
        public void Strip()
        {
            Naked = true;
            m_outfit.Strip();
        }

        public void Update(TimeTracker gameTime)
        {
            m_outfit.Update(gameTime);
        }
    }
}
