// Stand-in for the Xbox LIVE gamer services (Microsoft.Xna.Framework.GamerServices), which
// MonoGame does not have. It signs in one local gamer on PlayerIndex.One, reports the game as a
// trial, answers every purchase offer unpaid and prints messages instead of sending them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        /// <summary>
        /// No guide screen ever shows over the game.
        /// </summary>
        public static bool IsVisible
        {
            get { return false; }
        }

        /// <summary>
        /// No licence is ever bought here, so the game stays a trial; only a test sets this.
        /// </summary>
        public static bool IsTrialMode { get; set; } = true;

        /// <summary>
        /// The offer to buy the full game, which is never paid.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
            Console.WriteLine("Marketplace offer to " + player + ": not purchased.");
        }

        public static void ShowComposeMessage(PlayerIndex player, string text, bool invite)
        {
            Console.WriteLine((invite ? "Game invite" : "Message") + " from " + player + ": " + text);
        }
    }

    public abstract class Gamer
    {
        public static SignedInGamerCollection SignedInGamers { get; } =
            new SignedInGamerCollection(new SignedInGamer(PlayerIndex.One));
    }

    public class SignedInGamer : Gamer
    {
        public SignedInGamer(PlayerIndex playerIndex)
        {
            PlayerIndex = playerIndex;
        }

        public PlayerIndex PlayerIndex { get; private set; }

        /// <summary>
        /// Whether the gamer may send messages to friends.
        /// </summary>
        public bool IsSignedInToLive
        {
            get { return true; }
        }
    }

    public class SignedInGamerCollection : IEnumerable<SignedInGamer>
    {
        List<SignedInGamer> m_gamers;

        public SignedInGamerCollection(params SignedInGamer[] gamers)
        {
            m_gamers = gamers.ToList();
        }

        /// <summary>
        /// The gamer on that controller, or null when nobody is signed in there.
        /// </summary>
        public SignedInGamer this[PlayerIndex index]
        {
            get { return m_gamers.FirstOrDefault(gamer => gamer.PlayerIndex == index); }
        }

        public IEnumerator<SignedInGamer> GetEnumerator()
        {
            return m_gamers.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
