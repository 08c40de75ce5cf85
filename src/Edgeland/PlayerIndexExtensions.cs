/*
 * Decides whether the gamer signed in on a controller may buy the game. It returns false when no
 * gamer is signed in there or the gamer is not on Live. Otherwise it returns their
 * purchase-content privilege.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
namespace Edgeland
{
    public static class PlayerIndexExtensions
    {
        public static bool CanBuyGame(this PlayerIndex player)
        {
            var gamer = Gamer.SignedInGamers[(PlayerIndex)player];
            if (gamer == null) return false;
            if (!gamer.IsSignedInToLive) return false;
            return gamer.Privileges.AllowPurchaseContent;
        }
    }
}
