/*
 * A boxed pickup dialog that lists items as numbered clickable rows and passes a clicked item to
 * the player. setItemList builds the rows and must run before render or update, since both walk
 * the row list it creates. When Player.getInstance().pickup accepts an item, update removes that
 * item and rebuilds the rows. Cancel sets close.
 */
using System.Collections.Generic;
using LD45.Consoles;
using LD45.Tools;
using OpenTK.Graphics;
using OpenTK.Input;


namespace LD45.LD45
{
    public class PickupMenu : BaseConsole
    {
        ClickableText cancel;
        /// <summary>
        /// Cancel sets this to true, and this class never sets it back.
        /// </summary>
        public bool close;
        List<Item> items;
        List<ClickableText> clickableItems;


        /// <summary>
        /// The frame, the title and both separator lines are drawn once here. setItemList only
        /// clears and redraws the area between them.
        /// </summary>
        public PickupMenu(int charSizeW, int charSizeH) : base(18 * charSizeW, 10 * charSizeH, 20, 17)
        {
            clear();
            Utils.drawSquare(this, 0, 0, 19, 16, Color4.White);
            write(7, 1, "Pickup", Color4.White);
            Utils.line(2, 2, 17, 2, '-', this, Color4.DimGray);
            Utils.line(2, 14, 17, 14, '-', this, Color4.DimGray);
            cancel = new ClickableText(7, 15, "Cancel", Key.C);
        }

        public override void render()
        {
            base.render();
            for (int i = 0; i < clickableItems.Count; i++)
            {
                clickableItems[i].render(true, tilePos, this);
            }
            cancel.render(true, tilePos, this);
        }

        public override void update()
        {
            base.update();
            if (cancel.wasClicked(tilePos)) close = true;
            for (int i = 0; i < clickableItems.Count; i++)
            {
                if (clickableItems[i].wasClicked(tilePos))
                {
                    if (Player.getInstance().pickup(items[i]))
                    {
                        // items is the caller's list held by reference, so this removal also shows
                        // in the list that was passed to setItemList.
                        items.RemoveAt(i);
                        setItemList(items);
                    }
                }
            }

        }


        public void setItemList(List<Item> items)
        {
            this.items = items;
            clickableItems = new List<ClickableText>();
            clear(1, 3, 15, 11);
            for (int i = 0; i < items.Count; i++)
            {
                // Items 0 to 3 get keys 1 to 4, and every later item falls back to Number5. Row i
                // sits at y = 4 + 2i, so item 2 lands on row 8 with the label "3 " plus its name.
                Key key = Key.Number5;
                switch (i)
                {
                    case 0: key = Key.Number1; break;
                    case 1: key = Key.Number2; break;
                    case 2: key = Key.Number3; break;
                    case 3: key = Key.Number4; break;
                }
                clickableItems.Add(new ClickableText(2, 4 + i * 2, (i + 1) + " " + items[i].name, key));
                clickableItems[i].render(true, tilePos, this);
            }
        }
    }
}
