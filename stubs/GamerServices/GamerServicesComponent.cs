// Stand-in for XNA's GamerServicesComponent, written for this game from its callers. On the
// console it pumped the Xbox LIVE services; those are not rebuilt, so it is an empty component.

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// The component that runs the gamer services; here it has nothing to run.
    /// </summary>
    public class GamerServicesComponent : GameComponent
    {
        /// <summary>
        /// Creates the component for a game.
        /// </summary>
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }
    }
}
