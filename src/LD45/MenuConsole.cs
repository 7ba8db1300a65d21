/*
 * Draws the side panel: the player's name, an HP bar, the HP, Str and Def values, and two
 * clickable entries for the inventory and for picking up items. It owns an inventory menu and a
 * pickup menu and renders, updates and forwards the mouse to each only while its open flag is set.
 * MainConsole stops map updates while the inventory is open and sets canPickItem every frame.
 * These buttons never open both menus at once.
 */
using LD45.Consoles;
using OpenTK.Graphics;
using OpenTK.Input;
using OpenTK;
using System;
using System.Collections.Generic;
using LD45.Tools;

namespace LD45.LD45
{
    public class MenuConsole:BaseConsole
    {
        public bool isInventoryMenuOpen;
        public bool canPickItem;

        InventoryMenu invMenu;
        PickupMenu pickupMenu;
        public bool isPickupMenuOpen;

        ClickableText inventory = new ClickableText(1, 23, "Inventory", Key.I);
        ClickableText pickup = new ClickableText(1, 21, "Pick item", Key.P);

        public MenuConsole(int px, int py, int w, int h) : base(px, py, w, h)
        {
            invMenu = new InventoryMenu(charSizeW,charSizeH);
            pickupMenu = new PickupMenu(charSizeW, charSizeH);
            clear();
            // Rows 0, 4 and the last row get gray dashes; every other cell is set to glyph 0.
            for (int i = 0; i < sizeW; i++)
            {
                for (int j = 0; j < sizeH; j++)
                {
                    if (j == 0 || j == 4 || j == sizeH - 1)
                    {
                        setChar(i, j,CP437.Char('-'), Color4.Gray);
                    }
                    else
                    {
                        setChar(i, j, 0);
                    }

                }
            }

        }

        public override void render()
        {
            base.render();

            //inv menu
            if(isInventoryMenuOpen)
            {
                invMenu.render();
            }
            //pickup menu
            if (isPickupMenuOpen)
            {
                pickupMenu.render();
            }

            // Blanks columns 1 to 10, then centres the name on column 6, so a four-letter name
            // starts at 6 - 2 = 4.
            write(1,2, "          ",Color4.White);
            write(6- Player.getInstance().name.Length/2,2, Player.getInstance().name, Color4.White);

            //hp bar
            float steps = Player.getInstance().HPMax/10.0f;
            for (int i = 0; i < 10; i++)
            {
                if(Player.getInstance().HP > i*steps)
                {
                    renderSingleChar(i+1, 6, 219, Color4.Red);
                }
                else
                {
                    renderSingleChar(i + 1, 6, 219, Color4.DimGray);
                }
            }

            //hp numbers
            write(1,7, "          ",Color4.White);
            write(1,7, "Hp: ", Color4.White);
            string hpstring = Player.getInstance().HP + "/" + Player.getInstance().HPMax;
            // Right-aligns the value to end at column 10; "23/50" has length 5 and starts at
            // column 6.
            write(11 - hpstring.Length, 7, hpstring, Color4.White);

            // The extra space for one-digit values makes Str, and Def below, end at the same
            // column as two-digit values.
            if (Player.getInstance().str < 10)
            {
                write(1, 9, " Str:   " + Player.getInstance().str, Color4.White);
            }
            else
            {
                write(1, 9, " Str:  " + Player.getInstance().str, Color4.White);
            }
             
            if (Player.getInstance().def < 10)
            {
                write(1, 11, " Def:   " + Player.getInstance().def, Color4.White);
            }
            else
            {
                write(1, 11, " Def:  " + Player.getInstance().def, Color4.White);
            }


            // The inventory entry is always enabled, while the pickup entry follows canPickItem.
            inventory.render(true,tilePos, this);
            pickup.render(canPickItem, tilePos, this);

        }
        public override void update()
        {
            // An open menu asks to close through its close flag, which is cleared here as the menu
            // closes.
            if(isInventoryMenuOpen)
            {
                invMenu.update();
                if(invMenu.close)
                {
                    invMenu.close = false;
                    isInventoryMenuOpen = false;
                }
            }
            if (isPickupMenuOpen)
            {
                pickupMenu.update();
                if (pickupMenu.close)
                {
                    pickupMenu.close = false;
                    isPickupMenuOpen = false;
                }
            }

            // Toggling the inventory either way also resets its drop mode and clears the craft
            // item. The toggle is ignored while the pickup menu is open.
            if (inventory.wasClicked(tilePos))
            {

                if(!isPickupMenuOpen)
                {
                    isInventoryMenuOpen = !isInventoryMenuOpen;
                    invMenu.drop = false;
                    invMenu.clearCraftItem();
                }
                
            }

            // A click while the pickup menu is open closes it. Otherwise a single item is taken at
            // once and leaves the tile's list only if Player.pickup returns true. Several items
            // open the pickup menu unless the inventory is open, and an empty tile does nothing.
            if (pickup.wasClicked(tilePos))
            {
                if(isPickupMenuOpen)
                {
                    isPickupMenuOpen = false;
                    pickupMenu.close = false;
                    return;
                }
                //get items
                List<Item> itemList = GameMap.instance.getItemAt(Player.getInstance().posX, Player.getInstance().posY);
                if (itemList.Count == 1)
                {
                    
                    if(Player.getInstance().pickup(itemList[0]))
                    {
                        itemList.RemoveAt(0);
                    }

                }
                else if(itemList.Count>1)
                {
                    if(!isInventoryMenuOpen)
                    {
                        pickupMenu.setItemList(itemList);
                        isPickupMenuOpen = true;
                    }

                }
          
            }
        }
        /// <summary>
        /// Only open menus receive mouse positions.
        /// </summary>
        public override void updateMousePos(int x, int y)
        {
            base.updateMousePos(x, y);
            if (isInventoryMenuOpen)
            {
                invMenu.updateMousePos(x, y);
            }
            if (isPickupMenuOpen)
            {
                pickupMenu.updateMousePos(x, y);
            }
            
        }

    }
}
