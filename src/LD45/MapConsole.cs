/*
 * Draws the current map as a scrolling view and turns arrow-key presses into player moves.
 * posOffsetX and posOffsetY translate map coordinates to console cells (console = map + offset).
 * updateOffset recomputes them after every move and every setMap, so the player stays centred on
 * scrolling maps. update also converts the mouse cell into mapTilePos, which the hover helpers
 * read. setMap publishes the map through GameMap.instance, which movement and MainConsole use.
 */
using LD45.Consoles;
using OpenTK.Graphics;
using OpenTK.Input;
using OpenTK;
using System.Collections.Generic;
namespace LD45.LD45
{
    public class MapConsole : BaseConsole
    {
        public static MapConsole instance;

        public int mapId;
        GameMap gameMap;
        

        public int posOffsetX;
        public int posOffsetY;
        public Vector2 mapTilePos = new Vector2(0,0);

        public MapConsole(int px, int py, int w, int h) : base(px, py, w, h)
        {
            instance = this;           
            clear();
        }

        public override void render()
        {
            base.render();
            drawMap();
            renderSingleChar(posOffsetX+Player.getInstance().posX, posOffsetY+ Player.getInstance().posY, Player.getInstance().playerGlyph,Color4.White);
        }
        public override void update()
        {
            // The mouse cell is converted before the death check, so the hover position is current
            // even on the frame the end panel opens.
            mapTilePos.X = tilePos.X - posOffsetX;
            mapTilePos.Y = tilePos.Y - posOffsetY;

            if (Player.getInstance().HP <= 0)
            {
                MainConsole.instance.deathConsole.showEnd(false);
                return;
            }

            // Each arrow key is tested separately, so two keys pressed in the same frame cause two
            // moves.
            if (InputController.wasKeyJustPressed(Key.Right))
            {
                GameMap.instance.movePlayer(1, 0);
            }
            if (InputController.wasKeyJustPressed(Key.Left))
            {
                GameMap.instance.movePlayer(-1, 0);
            }
            if (InputController.wasKeyJustPressed(Key.Down))
            {
                GameMap.instance.movePlayer(0, 1);
            }
            if (InputController.wasKeyJustPressed(Key.Up))
            {
                GameMap.instance.movePlayer(0, -1);
            }


            // Recentring after the moves keeps the view on the player's new cell within the same
            // frame.
            updateOffset();
        }
        /// <summary>
        /// After reset gameMap is null, so setMap must run again before the next render, update or
        /// updateOffset, because all of them read it.
        /// </summary>
        public void reset()
        {
            mapId = 0;
            gameMap = null;
            posOffsetX = 0;
            posOffsetY = 0;
            mapTilePos = new Vector2(0, 0);
        }
        /// <summary>
        /// fromStart places the player on startPos, otherwise on exitPos. updateOffset runs last
        /// because it reads the new map's canScroll.
        /// </summary>
        public void setMap(GameMap map,bool fromStart)
        {         
            gameMap = map;
            GameMap.instance = map;
            if(fromStart)
            {
                Player.getInstance().posX = (int)map.startPos.X;
                Player.getInstance().posY = (int)map.startPos.Y;
            }
            else
            {
                Player.getInstance().posX = (int)map.exitPos.X;
                Player.getInstance().posY = (int)map.exitPos.Y;
            }
            updateOffset();
            
        }
        void drawMap()
        {         
            // Every console cell is mapped back to a map cell, and cells outside the map are
            // skipped. Later draws cover earlier ones: floor, then the first item in the cell,
            // then any monster. render adds the player on top.
            for (int i = 0; i < sizeW; i++)
            {
                for (int j = 0; j < sizeH; j++)
                {
                    if(!gameMap.isCoordInvalid(i - posOffsetX, j - posOffsetY))
                    {
                        renderSingleChar(i, j, gameMap.getFloorAt(i - posOffsetX, j - posOffsetY).glyph, gameMap.getFloorAt(i - posOffsetX, j - posOffsetY).color);
                 
                        //items
                        List<Item> itemList = gameMap.getItemAt(i - posOffsetX, j - posOffsetY);
                        if (itemList != null && itemList.Count > 0)
                        {
                            renderSingleChar(i, j, itemList[0].glyph, itemList[0].color);
                        }
                        //monsters
                        foreach (Monster monster in gameMap.monsters)
                        {
                            if (i - posOffsetX == monster.posX && j - posOffsetY == monster.posY)
                            {
                                renderSingleChar(i, j, monster.glyph, monster.color);
                            }
                        }                                                                              
                    }                
                }
            }

        }
        public void test(int x,int y,int glyph)
        {
        }
        public void updateOffset()
        {
            if (gameMap.canScroll)
            {
                // Centres the player. With sizeW 49, sizeW / 2 is 24, so a player at x 30 gives
                // posOffsetX -6 and is drawn at column 24.
                posOffsetX = -(Player.getInstance().posX - sizeW / 2);
                posOffsetY = -(Player.getInstance().posY - sizeH / 2);
            }
            else
            {
                // Non-scrolling maps put map cell (0, 0) at console cell (0, 0).
                posOffsetX = 0;
                posOffsetY = 0;
            }
        }
        public bool isTileInsideMap()
        {
            // True only when the mouse is over this console and the tile lies in 0..mapSize-1 on
            // both axes.
            if (isMouseInside() && mapTilePos.X >= 0 && mapTilePos.Y >= 0 && mapTilePos.X < gameMap.mapSizeX && mapTilePos.Y < gameMap.mapSizeY)
            {
                return true;
            }
            return false;
        }
        public string getMouseOverTileName()
        {
            if (isTileInsideMap())
            {
                return gameMap.getFloorAt((int)mapTilePos.X, (int)mapTilePos.Y).name;
            }
            else
                return "";
        }
        

    }
}
