/*
 * Draws the inventory screen and turns mouse input on it into drop, equip, drink and craft actions
 * on the player's inventory. The constructor paints the fixed frame once and records the grid
 * cells. render then overlays the current items each frame, and update reads tilePos to show hover
 * info and handle clicks. Two crafting slots hold inventory items, and a third holds the recipe
 * result preview; pickItemForCraft and craftItem keep all three in step. drop switches clicks from
 * using items to dropping them, and close is raised by the corner box.
 */
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Input;
using LD45.Tools;
using LD45.Consoles;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LD45.LD45 {
    public class InventoryMenu : Consoles.BaseConsole {
        
        /// <summary>
        /// Screen cells of the inventory grid in row-major order; entry i shows inventory[i]. The
        /// grid has 5x7 = 35 cells, as many items as the player can carry.
        /// </summary>
        private List<Vector2> itemSpace = new List<Vector2>();
        private Vector2 itemSpaceHead = new Vector2(8, 9);
        private Vector2 itemSpaceBody = new Vector2(8, 12);
        private Vector2 itemSpaceLegs = new Vector2(8, 15);

        private Vector2 itemSpaceHand1 = new Vector2(5, 12);
        private Vector2 itemSpaceHand2 = new Vector2(11, 12);

        /// <summary>
        /// Slots 1 and 2 hold the inventory objects themselves, not copies. Slot 3 is the preview
        /// from checkForCraftItem and is null whenever no recipe matches.
        /// </summary>
        private Item itemCraft1;
        private Item itemCraft2;
        private Item itemCraft3;

        private Vector2 posCraft1 = new Vector2(19, 8);
        private Vector2 posCraft2 = new Vector2(19, 12);
        private Vector2 posCraft3 = new Vector2(19, 16);

        private ClickableText dropText = new ClickableText(27, 20, "Drop item", Key.D);

        /// <summary>
        /// Pointer cell from the previous update, so hover info is recomputed only when the pointer
        /// moves to another cell.
        /// </summary>
        private Vector2 oldTilePos;

        public bool drop = false;
        public bool close = false;

        /// <summary>
        /// Paints every static part once, including the close box at (39, 1) that update checks
        /// for.
        /// </summary>
        public InventoryMenu(int charSizeW, int charSizeH) : base(5 * charSizeW, 5 * charSizeH, 41, 26) {
            clear();

            Utils.drawSquare(this, 39, 1, Color4.White);
            setChar(39, 1, CP437.Char('X'), Color4.Gray);
            Utils.drawSquare(this, 0, 0, 40, 25, Color4.White);
            write(16, 1, "Inventory", Color4.White);

            Utils.line(5, 2, 35, 2, CP437.Char('-'), this, Color4.Gray);
            Utils.line(5, 22, 35, 22, CP437.Char('-'), this, Color4.Gray);

            write(4, 6, "Equipment", Color4.White);
            Utils.drawSquare(this, 8, 9, Color4.White);
            setChar(8, 9, 1, Color4.DimGray);

            Utils.drawSquare(this, 8, 12, Color4.White);
            setChar(8, 12, CP437.Char('T'), Color4.DimGray);

            Utils.drawSquare(this, 8, 15, Color4.White);
            setChar(8, 15, 19, Color4.DimGray);

            Utils.drawSquare(this, 5, 12, Color4.White);
            setChar(5, 12, CP437.Char('/'), Color4.DimGray);

            Utils.drawSquare(this, 11, 12, Color4.White);
            setChar(11, 12, CP437.Char('\\'), Color4.DimGray);

            write(17, 19, "Build", Color4.White);

            Utils.drawSquare(this, 19, 8, Color4.White);
            Utils.drawSquare(this, 19, 12, Color4.White);
            Utils.drawSquare(this, 19, 16, Color4.White);

            setChar(19, 8, 255, Color4.DimGray);
            setChar(19, 12, 255, Color4.DimGray);
            setChar(19, 16, 255, Color4.DimGray);

            setChar(19, 10, CP437.Char('+'), Color4.White);
            setChar(19, 14, 25, Color4.White);

            Utils.drawSquare(this, 26, 5, 36, 19, Color4.White);
            // Builds the grid over x 27 to 35 and y 6 to 18. Even columns get vertical bars, odd
            // rows horizontal bars, and crossings a junction glyph drawn last. Cells with odd x
            // and even y are slots, added row by row, so index 0 is (27, 6), index 4 is (35, 6)
            // and index 5 is (27, 8).
            for (int y = 6; y < 19; y ++) {
                for (int x = 27; x < 36; x ++) {
                    if(x % 2 == 0) {
                        setChar(x, y, CP437.Char('│'), Color4.White);
                    }
                    if(y % 2 == 1) {
                        setChar(x, y, CP437.Char('─'), Color4.White);
                    }
                    if(x % 2 == 0 && y % 2 == 1) {
                        setChar(x, y, 249, Color4.White);
                    }
                    if (!(x % 2 == 0 || y % 2 == 1)) {
                        itemSpace.Add(new Vector2(x, y));
                    }
                }
            }

        }
        
        public override void render() {
            base.render();

            // Inventory entry i is drawn in slot itemSpace[i], so list order is screen order;
            // equipped entries get a translucent green overlay.
            for(int i = 0; i < Player.getInstance().inventory.Count; i ++) {
                renderSingleChar((int) itemSpace[i].X, (int) itemSpace[i].Y, Player.getInstance().inventory[i].glyph, Player.getInstance().inventory[i].color);
                if (Player.getInstance().inventory[i].equiped) {
                    renderSingleChar((int) itemSpace[i].X, (int) itemSpace[i].Y, 219, new Color4(64, 255, 64, 96));
                }
            }

            if (Player.getInstance().itemHead != null) {
                renderSingleChar((int) itemSpaceHead.X, (int) itemSpaceHead.Y, Player.getInstance().itemHead.glyph, Player.getInstance().itemHead.color);
            }
            if (Player.getInstance().itemBody != null) {
                renderSingleChar((int) itemSpaceBody.X, (int) itemSpaceBody.Y, Player.getInstance().itemBody.glyph, Player.getInstance().itemBody.color);
            }
            if (Player.getInstance().itemLegs != null) {
                renderSingleChar((int) itemSpaceLegs.X, (int) itemSpaceLegs.Y, Player.getInstance().itemLegs.glyph, Player.getInstance().itemLegs.color);
            }

            if (Player.getInstance().itemHand1 != null) {
                renderSingleChar((int) itemSpaceHand1.X, (int) itemSpaceHand1.Y, Player.getInstance().itemHand1.glyph, Player.getInstance().itemHand1.color);
            }

            if (Player.getInstance().itemHand2 != null) {
                renderSingleChar((int) itemSpaceHand2.X, (int) itemSpaceHand2.Y, Player.getInstance().itemHand2.glyph, Player.getInstance().itemHand2.color);
            }

            if (itemCraft1 != null) {
                renderSingleChar((int) posCraft1.X, (int) posCraft1.Y, itemCraft1.glyph, itemCraft1.color);

                // A slotted item is always in the inventory, since dropping it takes it out of
                // its slot.
                int index = Player.getInstance().inventory.IndexOf(itemCraft1);
                // The blue overlay marks which grid cell fed this crafting slot.
                renderSingleChar((int) itemSpace[index].X, (int) itemSpace[index].Y, 219, new Color4(128, 128, 255, 128));

            }

            if (itemCraft2 != null) {
                renderSingleChar((int) posCraft2.X, (int) posCraft2.Y, itemCraft2.glyph, itemCraft2.color);

                int index = Player.getInstance().inventory.IndexOf(itemCraft2);
                renderSingleChar((int) itemSpace[index].X, (int) itemSpace[index].Y, 219, new Color4(128, 128, 255, 128));
            }

            if (itemCraft3 != null) {
                renderSingleChar((int) posCraft3.X, (int) posCraft3.Y, itemCraft3.glyph, itemCraft3.color);
                // The arrows mark the result slot only while a recipe matches, since itemCraft3 is
                // null otherwise.
                renderSingleChar((int) posCraft3.X - 2, (int) posCraft3.Y, CP437.Char('>'), Color4.LimeGreen);
                renderSingleChar((int) posCraft3.X + 2, (int) posCraft3.Y, CP437.Char('<'), Color4.LimeGreen);
            }

            dropText.render(true, tilePos, this);
            // While drop mode is on, red markers frame the Drop item label.
            if (drop) {
                renderSingleChar(26, 20, CP437.Char('>'), Color4.Red);
                renderSingleChar(36, 20, CP437.Char('<'), Color4.Red);
            }
        }


        public override void update() {
            base.update();

            // Hover tests run in a fixed order: grid, then equipment slots, then crafting slots. A
            // grid cell past the end of the inventory, or an empty slot, leaves the old text in
            // place; any other cell clears it.
            if (oldTilePos != tilePos) {
                //show item info if we hover over it
                if (itemSpace.Contains(tilePos)) {

                    int index = itemSpace.IndexOf(tilePos);
                    if (Player.getInstance().inventory.Count > index) {
                        displayItemInfo(Player.getInstance().inventory[index]);
                    }
                } else if (itemSpaceHead == tilePos) {
                    if (Player.getInstance().itemHead != null) {
                        displayItemInfo(Player.getInstance().itemHead);
                    }
                } else if (itemSpaceBody == tilePos) {
                    if (Player.getInstance().itemBody != null) {
                        displayItemInfo(Player.getInstance().itemBody);
                    }
                } else if (itemSpaceLegs == tilePos) {
                    if (Player.getInstance().itemLegs != null) {
                        displayItemInfo(Player.getInstance().itemLegs);
                    }
                } else if (itemSpaceHand1 == tilePos) {
                    if (Player.getInstance().itemHand1 != null) {
                        displayItemInfo(Player.getInstance().itemHand1);
                    }
                } else if (itemSpaceHand2 == tilePos) {
                    if (Player.getInstance().itemHand2 != null) {
                        displayItemInfo(Player.getInstance().itemHand2);
                    }
                } else if (posCraft1 == tilePos) {
                    if (itemCraft1 != null) {
                        displayItemInfo(itemCraft1);
                    }
                } else if (posCraft2 == tilePos) {
                    if (itemCraft2 != null) {
                        displayItemInfo(itemCraft2);
                    }
                } else if (posCraft3 == tilePos) {
                    if (itemCraft3 != null) {
                        displayItemInfo(itemCraft3);
                    }
                } else {
                    clear(1, 23, 39, 2);
                }
            }


            if(InputController.wasMouseJustPressed()) {
                //did we click on an item?
                if(itemSpace.Contains(tilePos)) {

                    int index = itemSpace.IndexOf(tilePos);
                    if (Player.getInstance().inventory.Count > index) {
                        Item item = Player.getInstance().inventory[index];

                        //drop it
                        if (drop) {
                            if (Player.getInstance().drop(item)) {
                                InfoConsole.addMessage("You dropped the " + item.name);
                                if (item == itemCraft1 || item == itemCraft2) {
                                    pickItemForCraft(item);
                                }
                            }else {
                                InfoConsole.addMessage("Too much item on the ground ");
                            }
                            //equip the item
                        }else if (item.isEquipable()){
                            Player.getInstance().equip(item);
                        }else if (item.type == ItemType.Normal) {
                            pickItemForCraft(item);
                        } else if (item.type == ItemType.usable_drink) {
                            // A potion raises maximum HP by 10 and refills HP to that value: with
                            // HPMax 30, both become 40. The potion leaves the inventory, so later
                            // entries shift one slot left.
                            Player.getInstance().HPMax += 10;
                            Player.getInstance().HP = Player.getInstance().HPMax;
                            Player.getInstance().inventory.Remove(item);
                            InfoConsole.addMessage("You drink the potion, it fills you with life");
                        }
                    }
                }
                // Clicking the result slot calls craftItem, which changes nothing unless a recipe
                // matches.
                if(tilePos.X == posCraft3.X && tilePos.Y == posCraft3.Y && InputController.wasMouseJustPressed()) {
                    craftItem();
                }

                if(tilePos.X == 39 && tilePos.Y == 1) {
                    // Closing also turns drop mode off, so it does not carry over to the next
                    // opening.
                    close = true;
                    drop = false;
                }
            }

            // Each click the label reports flips drop mode, so a second click turns it back off.
            if(dropText.wasClicked(tilePos)) {
                drop = !drop;
            }
            // Must stay last so the next update compares against this frame's cell.
            oldTilePos = tilePos;

        }

        /// <summary>
        /// Centres both lines on column 21 by subtracting half the text length; a four-letter name
        /// such as Wood starts at column 19.
        /// </summary>
        public void displayItemInfo(Item item) {
            clear(1, 23, 39, 2);
            int nameX = 21 - item.name.Length / 2;
            write(nameX, 23, item.name, Color4.Silver);
            int descriptionX = 21 - item.description.Length / 2;
            write(descriptionX, 24, item.description, Color4.DarkGray);
        }

        /// <summary>
        /// Picking a slotted item takes it out and clears the preview. Otherwise slot 1 fills
        /// first, then slot 2, and any further pick replaces slot 2. Matching is by reference, so
        /// two Rock entries can fill both slots, but clicking the same entry twice only toggles it.
        /// </summary>
        public void pickItemForCraft(Item item) {
            if(itemCraft1 == item) {
                itemCraft1 = null;
                itemCraft3 = null;
                return;
            }
            if (itemCraft2 == item) {
                itemCraft2 = null;
                itemCraft3 = null;
                return;
            }
            if (itemCraft1 == null) {
                itemCraft1 = item;
                itemCraft3 = checkForCraftItem();
            } else {
                itemCraft2 = item;
                itemCraft3 = checkForCraftItem();
            }
        }

        public void clearCraftItem() {
            itemCraft1 = null;
            itemCraft2 = null;
            itemCraft3 = null;
        }

        /// <summary>
        /// Matches by name in either order and returns the first recipe in list order. For example,
        /// Wood in slot 1 and Sharp Rock in slot 2 fail the first test against the SharpRock-Wood
        /// recipe but pass the swapped one, giving Wooden Sword. The returned object is the shared
        /// template, not a copy.
        /// </summary>
        public Item checkForCraftItem() {
            if(itemCraft1 == null || itemCraft2 == null) {
                return null;
            }
            foreach (ItemRecipe ir in ItemRecipe.recipes) {
                if(itemCraft1.name == ir.item1.name){
                    if (itemCraft2.name == ir.item2.name) {
                        return ir.result;
                    }
                } else if (itemCraft1.name == ir.item2.name) {
                    if (itemCraft2.name == ir.item1.name) {
                        return ir.result;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Removes the two ingredients by reference, so the exact picked entries leave even when
        /// other items share their names. It then adds a clone of the template, so the new item has
        /// its own equiped flag.
        /// </summary>
        public void craftItem() {
            Console.WriteLine("crafting!!!");
            Item itemCraftResult =  checkForCraftItem();
            if (itemCraftResult != null) {
                Player.getInstance().inventory.Remove(itemCraft1);
                Player.getInstance().inventory.Remove(itemCraft2);

                itemCraft1 = null;
                itemCraft2 = null;
                itemCraft3 = null;

                Player.getInstance().inventory.Add(itemCraftResult.clone());
                InfoConsole.addMessage("You created someting... " + itemCraftResult.name);
            }
        }
   }
}
