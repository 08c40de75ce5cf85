// Stand-in for the signed-in profiles of XNA's GamerServices, written for this game from its
// callers. Xbox LIVE is not rebuilt: one local profile, named after the user's login, is signed
// in for player one and is not on LIVE; it may not buy content. Other players have nobody.

using System;
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// A player profile.
    /// </summary>
    public abstract class Gamer
    {
        private static SignedInGamerCollection signedInGamers;

        /// <summary>
        /// The profiles signed in on this machine: one local profile for player one.
        /// </summary>
        public static SignedInGamerCollection SignedInGamers
        {
            get
            {
                if (signedInGamers == null)
                {
                    signedInGamers = new SignedInGamerCollection();
                }
                return signedInGamers;
            }
        }

        /// <summary>
        /// The profile's name.
        /// </summary>
        public string Gamertag { get; protected set; }
    }

    /// <summary>
    /// A profile signed in on this machine.
    /// </summary>
    public sealed class SignedInGamer : Gamer
    {
        private readonly GamerPrivileges privileges = new GamerPrivileges();

        internal SignedInGamer(string gamertag)
        {
            Gamertag = gamertag;
        }

        /// <summary>
        /// Whether the profile is on Xbox LIVE. LIVE is not rebuilt, so this is false.
        /// </summary>
        public bool IsSignedInToLive
        {
            get { return false; }
        }

        /// <summary>
        /// What the profile may do.
        /// </summary>
        public GamerPrivileges Privileges
        {
            get { return privileges; }
        }
    }

    /// <summary>
    /// What a profile may do.
    /// </summary>
    public sealed class GamerPrivileges
    {
        internal GamerPrivileges()
        {
        }

        /// <summary>
        /// Whether the profile may buy content. No profile may, so this is false.
        /// </summary>
        public bool AllowPurchaseContent
        {
            get { return false; }
        }
    }

    /// <summary>
    /// The signed-in profiles, by player.
    /// </summary>
    public sealed class SignedInGamerCollection : IEnumerable<SignedInGamer>
    {
        private readonly SignedInGamer playerOne;

        internal SignedInGamerCollection()
        {
            string name = Environment.UserName;
            if (string.IsNullOrEmpty(name))
            {
                name = "Player";
            }
            playerOne = new SignedInGamer(name);
        }

        /// <summary>
        /// The profile signed in for a player, or null when nobody is: only player one has one.
        /// </summary>
        public SignedInGamer this[PlayerIndex index]
        {
            get { return index == PlayerIndex.One ? playerOne : null; }
        }

        /// <summary>
        /// Goes through the signed-in profiles.
        /// </summary>
        public IEnumerator<SignedInGamer> GetEnumerator()
        {
            yield return playerOne;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
