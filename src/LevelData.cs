/*
 * Holds a map's width, height and a nested list of integer arrays, as read/write properties that
 * XmlSerializer can fill.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Xml.Serialization;

namespace BallSpill
{
    /// <summary>
    /// used for serialization
    /// </summary>
    public struct LevelData
    {
        public int mapW { get; set; }
        public int mapH { get; set; }
        public List<List<int[]>> layernums { get; set; }
    }
}
