// Stand-in for XNA 4.0's Microsoft.Xna.Framework.GamerServices, which MonoGame does not have.
// It is not a sign-in, trial or marketplace service: one local profile is signed in on pad one,
// no guide overlay ever shows, and the game stays in trial mode (unpaid) unless a test's own
// call sets Guide.SimulateTrialMode to false.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        /// <summary>
        /// True until a test's own call turns it off; nothing in the program may set it.
        /// </summary>
        public static bool SimulateTrialMode { get; set; } = true;

        public static bool IsTrialMode { get { return SimulateTrialMode; } }

        /// <summary>
        /// There is no guide overlay.
        /// </summary>
        public static bool IsVisible { get { return false; } }

        /// <summary>
        /// Opens nothing: the local profile is the only one.
        /// </summary>
        public static void ShowSignIn(int paneCount, bool onlineOnly) { }

        /// <summary>
        /// Opens nothing, so nothing is bought and trial mode stays on.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player) { }

        /// <summary>
        /// No keyboard prompt is ever shown, so every prompt counts as cancelled.
        /// </summary>
        public static string EndShowKeyboardInput(IAsyncResult result) { return null; }
    }

    public class GuideAlreadyVisibleException : Exception { }

    public enum GamerPresenceMode { Stage, TutorialMode }

    public class GamerPresence
    {
        public GamerPresenceMode PresenceMode { get; set; }
        public int PresenceValue { get; set; }
    }

    public class GamerPrivileges
    {
        public bool AllowPurchaseContent { get { return true; } }
    }

    public abstract class Gamer
    {
        private static readonly SignedInGamerCollection signedInGamers = new SignedInGamerCollection();

        public static SignedInGamerCollection SignedInGamers { get { return signedInGamers; } }

        public string Gamertag { get; protected set; }
    }

    public class SignedInGamer : Gamer
    {
        public SignedInGamer(string gamertag) { Gamertag = gamertag; }

        public GamerPresence Presence { get; } = new GamerPresence();

        public GamerPrivileges Privileges { get; } = new GamerPrivileges();
    }

    /// <summary>
    /// The signed-in profiles by pad; a pad with nobody signed in answers null.
    /// </summary>
    public class SignedInGamerCollection
    {
        private readonly Dictionary<PlayerIndex, SignedInGamer> gamers = new Dictionary<PlayerIndex, SignedInGamer>
        {
            { PlayerIndex.One, new SignedInGamer("Player") }
        };

        public SignedInGamer this[PlayerIndex index]
        {
            get { SignedInGamer gamer; return gamers.TryGetValue(index, out gamer) ? gamer : null; }
        }
    }

    /// <summary>
    /// Runs no service; the game adds it to its components as it did under XNA.
    /// </summary>
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game) { }
    }
}
