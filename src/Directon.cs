#region File Description
//-----------------------------------------------------------------------------
// Directon.cs
//-----------------------------------------------------------------------------
#endregion

#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion

namespace BallSpill
{
    /// <summary>
    /// Four directions; Down is declared first, so it has the value 0 and is what a default
    /// Directon holds.
    /// </summary>
    public enum Directon { Down, Up, Left, Right }

}
