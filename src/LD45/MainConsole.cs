/*
 * Lays out the game screen and runs its child panels each frame. The constructor draws a box
 * border split by a vertical divider at column 50 and a horizontal one at row 3. It then places
 * the map, side menu, message and end panels inside it and loads the first map from its start
 * point. update runs the menu first, then the map only while the inventory is closed, and then
 * writes a one-line description of whatever the mouse is over. While EndConsole.show is set, only
 * the end panel is updated.
 */
using OpenTK.Input;
using OpenTK;
using System;
using System.Collections.Generic;
using OpenTK.Graphics;
using LD45.Consoles;
using LD45.Tools;
namespace LD45.LD45
{
    public class MainConsole : BaseConsole
    {
        /// <summary>
        /// Set by the constructor and read by other panels, for example by MapConsole when it
        /// reaches deathConsole after the player's HP runs out.
        /// </summary>
        public static MainConsole instance;
        BaseConsole borders;
        MenuConsole menuConsole;
        MapConsole mapConsole;
        InfoConsole infoConsole;
        public EndConsole deathConsole;
        public MainConsole() : base(64,36)
        {
            instance = this;
            clear();
            createBorders();
            // Positions are multiples of charSizeW. The 49-cell-wide map pane fills columns 1 to
            // 49, left of the divider, and the end panel uses the same rectangle so it covers the
            // map when shown.
            menuConsole = new MenuConsole(51 * charSizeW, 6 * charSizeW, 12, 26);
            mapConsole = new MapConsole(charSizeW, 4 * charSizeW, 49, 31);
            infoConsole = new InfoConsole(charSizeW, charSizeW);
            deathConsole = new EndConsole(charSizeW, 4 * charSizeW, 49, 31);
            mapConsole.setMap(GameMap.maps[0],true);

            write(55, 2, "LD45", Color4.White);
            write(52, 3, "Start with", Color4.White);
            write(54, 4, "Nothing", Color4.White);
           
        }
        void createBorders()
        {
            borders = new BaseConsole(sizeW, sizeH);
            borders.clear(Color4.Transparent);
            Utils.line(0, 0, sizeW - 1, 0, CP437.Char('─'),borders);
            Utils.line(0, sizeH - 1, sizeW - 1, sizeH - 1, CP437.Char('─'), borders);
            Utils.line(0, 0, 0, sizeH - 1, CP437.Char('│'), borders);
            Utils.line(sizeW - 1, 0, sizeW - 1, sizeH - 1, CP437.Char('│'), borders);

            borders.setChar(0, 0, CP437.Char('┌'));
            borders.setChar(sizeW - 1, 0, CP437.Char('┐'));
            borders.setChar(0, sizeH - 1, CP437.Char('└'));
            borders.setChar(sizeW - 1, sizeH - 1, CP437.Char('┘'));



            borders.setChar(50, 0, CP437.Char('┬'));
            borders.setChar(50, sizeH - 1, CP437.Char('┴'));

            Utils.line(50, 1, 50, sizeH - 2, CP437.Char('│'), borders);

            // The tee pieces at row 3 join the horizontal divider drawn below to the outer border
            // and to the column-50 divider.
            borders.setChar(0, 3, CP437.Char('├'));
            borders.setChar(50, 3, CP437.Char('┤'));

            Utils.line(1, 3, 49, 3, CP437.Char('─'), borders);
               
        }
        public override void render()
        {
            base.render();

            borders.render();
            mapConsole.render();
            menuConsole.render();
            infoConsole.render();
            
            if(EndConsole.show)
            {
                deathConsole.render();
            }


            // Drawn after every panel, so the half-transparent gray glyph 219 lies over the
            // hovered cell. tilePos is in this console's cells, not map coordinates.
            if(mapConsole.isMouseInside())
            {
                renderSingleChar((int)tilePos.X, (int)tilePos.Y, 219, new Color4(128, 128, 128, 128));
            }

            if (!menuConsole.isInventoryMenuOpen && mapConsole.isTileInsideMap())
            {
                // Cell (52, 33) starts the status line that update fills, and it is highlighted
                // whenever that line holds a map description.
                renderSingleChar(52, 33, 219, new Color4(128, 128, 128, 128));
            }
            
        }
        public override void update()
        {
            // Returning here freezes the menu and the map, so only the end panel handles input.
            if (EndConsole.show)
            {
                deathConsole.update();
                return;
            }
            // The menu updates before the check below, so opening or closing the inventory in this
            // frame already decides whether the map moves.
            menuConsole.update();
            if(!menuConsole.isInventoryMenuOpen)
            {
                mapConsole.update();
            }
            // Twelve spaces blank columns 51 to 62 first, so a shorter description leaves no
            // characters from the previous one.
            write(51, 33, "            ",Color4.White);
            if (!menuConsole.isInventoryMenuOpen && mapConsole.isTileInsideMap())
            {
                // A monster takes precedence, then items, then the floor name. With three items on
                // the tile the line reads " :3Items".
                bool monsterFound = false;
                foreach (Monster monster in GameMap.instance.monsters)
                {
                    if (monster.posX == (int)mapConsole.mapTilePos.X && monster.posY == (int)mapConsole.mapTilePos.Y)
                    {
                        write(52, 33, " :"+ monster.name, monster.color);
                        monsterFound = true;
                        break;
                    }
                }
                if (!monsterFound)
                {
                    List<Item> itemsAtpos = GameMap.instance.getItemAt((int)mapConsole.mapTilePos.X, (int)mapConsole.mapTilePos.Y);
                    if(itemsAtpos.Count > 1)
                    {
                        write(52, 33, " :"+ itemsAtpos.Count+"Items",Color4.White);
                    }
                    else if(itemsAtpos.Count == 1)
                    {
                        write(52, 33, " :" + itemsAtpos[0].name, Color4.White);
                    }
                    else
                    {
                        write(52, 33, " :" + mapConsole.getMouseOverTileName(), Color4.White);
                    }
                }
            }
            // Picking depends on the player's own tile, not on the hovered one.
            if (GameMap.instance.getItemAt(Player.getInstance().posX,Player.getInstance().posY).Count>0)
            {
                menuConsole.canPickItem = true;
            }
            else
            {
                menuConsole.canPickItem = false;
            }
        }
        public override void updateMousePos(int x, int y)
        {
            base.updateMousePos(x, y);
            mapConsole.updateMousePos(x, y);
            menuConsole.updateMousePos(x, y);
        }
        public void gameOver(Monster monster)
        {
            // This only posts the message and does not open the end panel.
            InfoConsole.addMessage("You died, killed by the "+monster.name);
        }
        

    }

}
