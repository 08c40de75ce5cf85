/*
 * Represents one 32-pixel cell of a tile map and the edge pieces drawn over it. The constructor
 * turns the tile ID and type into a source rectangle on the tileset. UpdateBorders must run
 * afterwards, once the whole map exists, because it reads neighbouring cells to choose rotated
 * BorderTile pieces, appends them to lBorders and can reshape a sticky tile's own sprite. Draw
 * then paints the tile and each attached piece at the tile's screen position; BorderTile cuts its
 * piece from a border sheet, row chosen by tile type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using Microsoft.Xna.Framework.Media;

namespace BallSpill
{
    public class TileObject : GameObject
    {

        #region variables

        public int tileID;
        public int orgTileID;
        private float sRecX, sRecY;
        public Rectangle sourceRectangle;
        public bool diagonal;
        public Point posInArray;
        private int x, y;
        private bool autoFillTile;
        private int drawTileID;

        private TileType tileType;

        private Vector2 DrawPos = new Vector2(0, 0);

        private int[,] nM = new int[3, 3];
        public List<BorderTile> lBorders = new List<BorderTile>();

        SpriteEffects spriteEffects;
        public bool delete;

        #endregion

        #region properties

        public TileObject(int tileID, int orgTileID, bool autoFillTile, Point posInArray, int[,] graphicMap, int x, int y, TileType tileType)
        {
            this.tileType = tileType;
            this.orgTileID = orgTileID;
            this.autoFillTile = autoFillTile;

            this.posInArray = posInArray;
            this.tileID = tileID;

            this.x = x;
            this.y = y;

            this.objectSize = new Vector2(32, 32);

           


            // Each tile type takes 32 IDs in the tileset, four rows of eight: tileID 5 with a type
            // whose value is 1 gives drawTileID 37.
            drawTileID = tileID + 32*((int)tileType);
            // A sticky tile 1 is turned upside down and drawn from 20 IDs further on;
            // UpdateBorders may undo the turn.
            if (tileID == 1 && tileType == TileType.Sticky)
            {
                rotation += MathHelper.Pi;
                drawTileID += 20;
            }

            FindSourceRect();
            if (tileID == 1 && tileType == TileType.Sticky)
            {
                // Doubling the height makes the source span two tileset rows.
                sourceRectangle.Height *= 2;
            }

        }

        /// <summary>
        /// Converts the 1-based drawTileID into a row and column of an 8-wide sheet of 32-pixel
        /// cells. Multiples of 8 take the else branch so they land in the last column of the row
        /// before: 16 gives row (16 - 1) / 8 = 1 and column 8, so x = 224, y = 32, while 10 gives
        /// row 1, column 2, x = 32.
        /// </summary>
        private void FindSourceRect()
        {
            if (drawTileID % 8 != 0)
            {
                sRecY = (drawTileID - drawTileID % 8) / 8;
            }
            else
            {
                sRecY = (drawTileID - 1 - drawTileID % 8) / 8;
            }

            sRecX = drawTileID - 8 * (sRecY);

            sourceRectangle = new Rectangle((int)((sRecX - 1) * objectSize.X), (int)sRecY * (int)objectSize.Y, (int)objectSize.X, (int)objectSize.Y);
        }

        /// <summary>
        /// Builds lBorders from the tile's surroundings in stages: marks which of the four edge
        /// neighbours are open, prunes that mask by the flags and fixed ID groups, picks a piece
        /// and rotation from what is left, then adds extra pieces next to neighbours holding tileID
        /// 1. Each call appends, so pieces from an earlier call stay in the list.
        /// </summary>
        public void UpdateBorders(TileObject[,] tileMap, Texture2D bordersTexture, int mapW, int mapH, bool topOnly, int levelTier)
        {

            // This local rotation is only for the border piece; it shadows the tile's own rotation
            // field.
            float rotation = 0;
            int TileToDraw = 0;

            for (int yy = -1; yy <= 1; yy++)
            {
                for (int xx = -1; xx <= 1; xx++)
                {
                    // nM is indexed [column, row] around the tile: [1,0] above, [1,2] below, [0,1]
                    // left, [2,1] right. Cells outside the map or null stay 0.
                    nM[xx + 1, yy + 1] = 0;
                    if (x + xx >= 0 && y + yy >= 0 && y + yy < mapH && x + xx < mapW)
                    {
                        if (yy != 0 || xx != 0)
                        {
                            if (tileMap[y + yy, x + xx] != null) {

                                if ((tileMap[y+yy, x+xx].tileID == 0) || (tileMap[y+yy, x+xx].tileID == 32))
                                {
                                    //Meh, jeg vet den er heller ikke bra, men vi får kjøre med denne løsningen her.
                                    if (orgTileID == 1 || tileID <= 30)
                                    {
                                        // Only the four edge neighbours are marked; corners never
                                        // count.
                                        if ((xx == 0 && yy == -1) ||
                                            (xx == 0 && yy == 1) ||
                                            (xx == -1 && yy == 0) ||
                                            (xx == 1 && yy == 0))
                                        {
                                            if (tileMap[y + yy, x + xx].tileID == 32 || tileMap[y + yy, x + xx].tileID == 0)
                                            {
                                                nM[xx + 1, yy + 1] = 1;
                                            }
                                        }
                                    }



                                }
                            }
                        }
                    }
                }
            }


            if (tileID == 1 && tileType == TileType.Sticky)
            {
                // With nothing open below but a side open, the sticky tile switches to the next
                // ID, drops its half turn and uses a source twice as wide; FindSourceRect rebuilds
                // the rectangle, so the doubled height from the constructor is lost.
                if (nM[1, 2] == 0)
                {
                    if (nM[0, 1] == 1 || nM[2, 1] == 1)
                    {
                        drawTileID += 1;
                        FindSourceRect();
                        this.rotation -= MathHelper.Pi;
                        sourceRectangle.Width *= 2;


                        // An open right side flips the sprite; an open left side moves it one tile
                        // left so the double-wide piece extends that way.
                        if (nM[2, 1] == 1)
                        {
                            spriteEffects = SpriteEffects.FlipVertically;
                        }
                        else
                        {
                            position.X -= objectSize.X;
                        }

                    }
                }
            }

            // topOnly keeps only the cell above.
            if (topOnly)
            {
                for (int yy = 0; yy <= 2; yy++)
                {
                    for (int xx = 0; xx <= 2; xx++)
                    {
                        if (xx != 1 || yy != 0)
                        {
                            nM[xx, yy] = 0;
                        }
                    }
                }
            }

            // Any type but Normal loses the upper side.
            if (tileType != TileType.Normal)
            {
                nM[1, 0] = 0;
            }

            //HARDCODED STUFF
            if (orgTileID == 2 || orgTileID == 10 || orgTileID == 9 || orgTileID == 27 || orgTileID == 19)
            {
                nM[1+1, 1] = 0;
                nM[1, 0] = 0;
                
            }
            else if (orgTileID == 3 || orgTileID == 11 || orgTileID == 12 || orgTileID == 28 || orgTileID == 20)
            {
                nM[1-1,1] = 0;
                nM[1, 2] = 0;

            }
            else if (orgTileID == 4 || orgTileID == 13 || orgTileID == 14 || orgTileID == 25 || orgTileID == 17)
            {
                nM[1 + 1, 1] = 0;
                nM[1, 2] = 0;

            }
            else if (orgTileID == 5 || orgTileID == 15 || orgTileID == 16 || orgTileID == 26 || orgTileID == 18)
            {
                nM[1 - 1, 1] = 0;
                nM[1, 0] = 0;

            }

            // Since only edge cells can be set, openSides runs from 0 to 4.
            int openSides = 0;

            for (int yy = 0; yy <= 2; yy++)
            {
                for (int xx = 0; xx <= 2; xx++)
                {

                    openSides+= nM[xx, yy];
                }
            }

            if (orgTileID <= 30 && openSides > 0)
            {

                // The piece column is openSides minus one, and rotation 0 fits an open top: with
                // only the right open, column 0 is drawn rotated by PiOver2.
                TileToDraw = openSides - 1;
                if (openSides == 1)
                {
                    if (nM[1 + 1, 1] == 1)
                    {
                        //FOR SIDE 1
                        rotation = MathHelper.PiOver2;
                    }

                    else if (nM[1 - 1, 1] == 1)
                    {
                        rotation = -MathHelper.PiOver2;
                    }

                    else if (nM[1, 2] == 1)
                    {
                        rotation = MathHelper.Pi;
                    }
                }
                else
                    if (openSides == 2)
                    {
                        // Opposite sides use column 6, turned by PiOver2 for left and right;
                        // adjacent sides keep column 1 and turn by the pair, with top and right
                        // left at 0.
                        if (nM[1 + 1, 1] + nM[1 - 1, 1] == 2)
                        {
                            TileToDraw = 6;
                            rotation = MathHelper.PiOver2;
                        }
                        else if (nM[1, 0] + nM[1, 2] == 2)
                        {
                            TileToDraw = 6;
                        }
                        else if (nM[1, 0] + nM[1-1, 1] == 2)
                        {
                            rotation = -MathHelper.PiOver2;
                        }
                        else if (nM[1+1, 1] + nM[1, 2] == 2)
                        {
                            rotation = MathHelper.PiOver2;
                        }
                        else if (nM[1-1, 1] + nM[1, 2] == 2)
                        {
                            rotation = MathHelper.Pi;
                        }
                        
                    } 
                    else
                        if (openSides == 3)
                        {

                            // Three open sides use column 2, turned by which side is closed; a
                            // closed bottom keeps rotation 0. Four open sides use column 3
                            // unturned.
                            if (nM[1+1, 1] == 0)
                            {
                                //FOR SIDE 3.1
                                rotation = -MathHelper.PiOver2;
                            }
                            else if (nM[1 - 1, 1] == 0)
                            {
                                //FOR SIDE 3.2
                                rotation = MathHelper.PiOver2;
                            }
                            else if (nM[1, 0] == 0)
                            {
                                //FOR SIDE 3.3
                                rotation = MathHelper.Pi;
                            }
                        }

                // The main piece sits on the tile itself, at offset 0.
                BorderTile BT = new BorderTile(TileToDraw, rotation, tileType);
                BT.Texture = bordersTexture;
                BT.position.X = 0;
                BT.position.Y = 0;

                lBorders.Add(BT);

            }
            // NEW BORDER SYSTEM

            if (levelTier == 2 && nM[1, 2] == 1)
            {
                // On tier 2 an open bottom ends the method here, skipping both extra-piece chains
                // below.
                return;
            }
            int[] floorTiles = { 11, 12, 13, 14, 17, 25, 20, 28, 3, 4 };
            // Tier 2 tiles with these IDs also skip the extra pieces.
            if (levelTier == 2 && floorTiles.Contains(tileID))
            {
                return;
            }
            // These flags keep the tests for IDs 3, 5, 11 and 14 from reading outside the map.
            bool atRightEdge = x == mapW - 1;
            bool atTopEdge = y == 0;

            // This else-if chain adds at most one column-4 piece, placed in the neighbouring cell
            // holding tileID 1: left at x -32, above at y -32, right at x +32. The small
            // layerDepth changes give overlapping pieces distinct depths.
            if (tileID == 2 && tileMap[y, x - 1] != null && tileMap[y, x - 1].tileID == 1)
            {
                BorderTile BT = new BorderTile(4,0 , tileType);
                BT.Texture = bordersTexture;
                BT.position.X = -32;
                BT.position.Y = 0;
                BT.layerDepth -= 0.0008f;


                lBorders.Add(BT);
            }
            else if (!atTopEdge && tileID == 3 && tileMap[y - 1, x] != null && tileMap[y - 1, x].tileID == 1)
            {
                BorderTile BT = new BorderTile(4, MathHelper.Pi, tileType);
                BT.Texture = bordersTexture;
                BT.position.X = 0;
                BT.position.Y = -32;
                lBorders.Add(BT);
            }
            else if (tileID == 4 && tileMap[y - 1, x] != null && tileMap[y - 1, x].tileID == 1)
            {
                BorderTile BT = new BorderTile(4, 0, tileType);
                BT.Texture = bordersTexture;
                BT.position.X = 0;
                BT.sp = SpriteEffects.FlipHorizontally;
                BT.position.Y = -32;
                lBorders.Add(BT);
            }
            else if (!atRightEdge && tileID == 5 && tileMap[y, x + 1] != null && tileMap[y, x + 1].tileID == 1)
            {
                BorderTile BT = new BorderTile(4, MathHelper.Pi, tileType);
                BT.Texture = bordersTexture;
                BT.position.X = 32;
                BT.position.Y = 0;
                BT.layerDepth -= 0.0001f;
                BT.sp = SpriteEffects.FlipHorizontally;
                lBorders.Add(BT);
            }

            // A second, independent chain adds column-5 pieces the same way, so a tile can get one
            // piece from each chain.
            if (tileID == 9 && tileMap[y, x - 1] != null && tileMap[y, x - 1].tileID == 1)
            {
                BorderTile BT = new BorderTile(5, 0, tileType);
                BT.Texture = bordersTexture;
                BT.position.X = -32;
                BT.position.Y = 0;
                BT.layerDepth -= 0.0005f;
                lBorders.Add(BT);
            }
            else if (!atTopEdge && tileID == 11 && tileMap[y - 1, x] != null && tileMap[y - 1, x].tileID == 1)
            {
                BorderTile BT = new BorderTile(5, MathHelper.Pi, tileType);
                BT.Texture = bordersTexture;
                BT.position.X = 0;
                BT.position.Y = -32;
                lBorders.Add(BT);
            }
            else if (!atTopEdge && tileID == 14 && tileMap[y - 1, x] != null && tileMap[y - 1, x].tileID == 1)
            {
                BorderTile BT = new BorderTile(5, 0, tileType);
                BT.Texture = bordersTexture;
                BT.position.X = 0;
                BT.sp = SpriteEffects.FlipHorizontally;
                BT.position.Y = -32;
                lBorders.Add(BT);
            }
            else if (tileID == 16 && tileMap[y, x + 1] != null && tileMap[y, x + 1].tileID == 1)
            {
                BorderTile BT = new BorderTile(5, MathHelper.Pi, tileType);
                BT.Texture = bordersTexture;
                BT.position.X = 32;
                BT.position.Y = 0;
                BT.layerDepth -= 0.0006f;
                BT.sp = SpriteEffects.FlipHorizontally;
                lBorders.Add(BT);
            }

            else if (tileID == 17 && tileMap[y - 1, x] != null && tileMap[y - 1, x].tileID == 1)
            {
                BorderTile BT = new BorderTile(5, 0, tileType);
                BT.Texture = bordersTexture;
                BT.position.X = 0;
                BT.position.Y = -32;
                BT.sp = SpriteEffects.FlipHorizontally;
                lBorders.Add(BT);
            }
            else if (tileID == 18 && tileMap[y, x + 1] != null && tileMap[y, x + 1].tileID == 1)
            {
                BorderTile BT = new BorderTile(5, 0, tileType);
                BT.Texture = bordersTexture;
                BT.position.X = 32;
                BT.position.Y = 0;
                BT.layerDepth -= 0.0001f;
                BT.sp = SpriteEffects.FlipVertically;
                lBorders.Add(BT);
            }
            else if (tileID == 19 && tileMap[y, x - 1] != null && tileMap[y, x - 1].tileID == 1)
            {
                BorderTile BT = new BorderTile(5, 0, tileType);
                BT.Texture = bordersTexture;
                BT.position.X = -32;
                BT.layerDepth -= 0.0002f;
                BT.sp = SpriteEffects.None;
                BT.position.Y = 0;
                lBorders.Add(BT);
            }
            else if (tileID == 20 && tileMap[y - 1, x] != null && tileMap[y - 1, x].tileID == 1)
            {
                BorderTile BT = new BorderTile(5, MathHelper.Pi, tileType);
                BT.Texture = bordersTexture;
                BT.position.X = 0;
                BT.position.Y = -32;
                BT.layerDepth -= 0.0003f;
                BT.sp = SpriteEffects.None;
                lBorders.Add(BT);
            }

            // END NEW BORDER SYSTEM
        }

        public Vector2 drawPosition(Vector2 offset)
        {
            // position is the tile centre, so half a tile is taken off before the camera offset;
            // the returned Vector2 is a copy of the reused DrawPos field.
            if (diagonal)
            {
                DrawPos.X = position.X - 16 - offset.X;
                DrawPos.Y = position.Y - 16 - offset.Y;
                return DrawPos;
            }
            else
            {
                DrawPos.X = position.X - 16 - offset.X;
                DrawPos.Y = position.Y - 16 - offset.Y;
                return DrawPos;
            }
        }

        internal void Draw(SpriteBatch spriteBatch, Vector2 offset, int[,] graphicMap, Texture2D tileset, Texture2D borderTiles)
        {
            // Tile ID 0 takes its source from the border texture instead of the tileset;
            // spriteEffects is set only by the sticky case in UpdateBorders.
            spriteBatch.Draw(tileID == 0 ? borderTiles : tileset, drawPosition(offset), sourceRectangle, Color.White, 0, Vector2.Zero, 1, spriteEffects, 0.1f);

            foreach (var b in lBorders)
            {
                // Each piece gets the tile's screen top-left and adds its own offset.
                b.Draw(spriteBatch, drawPosition(offset));
            }
        }
        #endregion
    }

    /// <summary>
    /// One 32x32 decoration piece drawn relative to its tile, rotated about its centre.
    /// </summary>
    public class BorderTile : GameObject
    {

        public Rectangle sourceRectangle;
        Rectangle dRec = new Rectangle();
        public SpriteEffects sp;
        public int addW, addH;
        public float layerDepth = 0.81f;
        Vector2 origin = Vector2.Zero;
        public BorderTile(int id, float rotation, TileType tileType)
        {
            this.rotation = rotation;
            // Column is the piece ID and row the tile type's value: piece 4 on a type valued 1
            // reads from (128, 32).
            sourceRectangle = new Rectangle(id * 32, (int)tileType*32, 32, 32);
            // addW and addH are still 0 here, so the origin is always (16, 16); setting them later
            // changes only the drawn size.
            origin = new Vector2(32-2*addW, 32-2*addH)/2;
        }

        public override void Draw(SpriteBatch spriteBatch, Vector2 worldPos)
        {
            // Adding the origin to the destination cancels the shift the origin causes, so an
            // unrotated piece covers the cell at position plus worldPos and rotation turns it
            // about that cell's centre.
            dRec = new Rectangle((int)position.X + (int)worldPos.X + (int)origin.X, (int)position.Y + (int)worldPos.Y + (int)origin.Y, 32 + addW, 32 + addH);
            spriteBatch.Draw(Texture, dRec, sourceRectangle, Color.White, rotation, origin, sp, layerDepth);
        }


    }
}
