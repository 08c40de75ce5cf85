#region File Description
//-----------------------------------------------------------------------------
// GUITextureID.cs
//-----------------------------------------------------------------------------
#endregion

#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
#endregion

namespace BallSpill
{
    /// <summary>
    /// Three identifiers whose underlying values follow declaration order: BlastAvailable 0,
    /// SpikesAvailable 1, ShieldAvailable 2, with BlastAvailable as the default.
    /// </summary>
    public enum GUITextureID { BlastAvailable, SpikesAvailable, ShieldAvailable }

}
