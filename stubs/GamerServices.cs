// Stand-in for the console's sign-in and marketplace services (Microsoft.Xna.Framework.GamerServices),
// which these machines lack. Nobody is signed in at start; ShowSignIn signs in one local profile on
// PlayerIndex.One named after the user's login, allowed to purchase; ShowMarketplace buys nothing;
// IsTrialMode is true, and only a test's own call may change it.
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        private static bool isTrialMode = true;

        public static bool IsTrialMode
        {
            get { return isTrialMode; }
        }

        /// <summary>
        /// For tests alone: the game itself never leaves trial mode.
        /// </summary>
        internal static void SetTrialModeForTest(bool value)
        {
            isTrialMode = value;
        }

        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            if (Gamer.SignedInGamers[PlayerIndex.One] == null)
                Gamer.signedIn.Add(new SignedInGamer(PlayerIndex.One, System.Environment.UserName));
        }

        public static void ShowMarketplace(PlayerIndex player)
        {
        }
    }

    public class GamerPrivileges
    {
        public bool AllowPurchaseContent { get; internal set; }
    }

    public abstract class Gamer
    {
        internal static readonly List<SignedInGamer> signedIn = new List<SignedInGamer>();
        private static readonly SignedInGamerCollection signedInGamers = new SignedInGamerCollection();

        public string Gamertag { get; protected set; }

        public static SignedInGamerCollection SignedInGamers
        {
            get { return signedInGamers; }
        }
    }

    public class SignedInGamer : Gamer
    {
        internal SignedInGamer(PlayerIndex playerIndex, string gamertag)
        {
            PlayerIndex = playerIndex;
            Gamertag = gamertag;
            Privileges = new GamerPrivileges { AllowPurchaseContent = true };
        }

        public PlayerIndex PlayerIndex { get; private set; }

        public GamerPrivileges Privileges { get; private set; }
    }

    public class SignedInGamerCollection : IEnumerable<SignedInGamer>
    {
        /// <summary>
        /// The gamer signed in on that pad, or null.
        /// </summary>
        public SignedInGamer this[PlayerIndex index]
        {
            get { return Gamer.signedIn.Find(g => g.PlayerIndex == index); }
        }

        public IEnumerator<SignedInGamer> GetEnumerator()
        {
            return Gamer.signedIn.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
