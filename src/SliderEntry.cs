/*
 * A menu entry whose Draw does nothing, so it never renders. Its constructor also assigns the text
 * and texture to the inherited members.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
namespace BallSpill
{
    class SliderEntry : MenuEntry
    {
        public SliderEntry(string text, Texture2D texture) : base(text, texture)
        {
            this.Text = text;
            this.texture = texture;
        }
        public override void Draw(MenuScreen screen, bool isSelected, GameTime gameTime, MenuLayout menuLayout, UInt16 id)
        {

        }
    }

}
