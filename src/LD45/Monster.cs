/*
 * Describes a monster kind and each placed monster. The static fields hold one template per kind,
 * with base stats, two possible drops, a glyph and a colour. clone copies a template's values into
 * a new monster at a map position, which is how MapGenerator fills rooms. takeDamage, dropItem and
 * moveAround act on one placed monster.
 */
using OpenTK.Graphics;
using System;

namespace LD45.LD45
{
    public class Monster
    {
        public int posX;
        public int posY;
        public string name;
        public int hp;
        public int str;
        public int def;
        public Item droppedItem1;
        public Item droppedItem2;
        public int glyph;
        public Color4 color;

        public Monster(string name,int hp,int str,int def,Item droppedItem1,Item droppedItem2,int glyph,Color4 color)
        {
            this.name = name;
            this.hp = hp;
            this.str = str;
            this.def = def;
            this.droppedItem1 = droppedItem1;
            this.droppedItem2 = droppedItem2;
            this.glyph = glyph;
            this.color = color;
        }
        /// <summary>
        /// Defence is subtracted and the result floored at 0. A Kobold (def 5) hit for 12 loses 7
        /// HP, and one hit for 3 loses none. Returns true once hp is 0 or below.
        /// </summary>
        public bool takeDamage(int damage)
        {
            damage -= def;
            if(damage < 0)
            {
                damage = 0;
            }
            InfoConsole.addMessage("You attack the "+name+" dealing "+ damage +" damage");
            hp -= damage;

            return hp <= 0;
        }
        /// <summary>
        /// There is a 7 in 10 chance of a drop, split evenly, so each item has a 35% chance and
        /// nothing drops 30% of the time. Naga, Giant, Titan and Overlord carry the same item in
        /// both slots.
        /// </summary>
        public Item dropItem()
        {
            Random rand = new Random();
            if (rand.Next(10) < 7)
            {
                if (rand.Next(10) < 5)
                {
                    return droppedItem1;
                }
                return droppedItem2;
            }
            return null;
        }
        public void moveAround()
        {
            // The boss is recognised by name, so any monster named like Boss stays in place.
            if(name == Boss.name)
            {
                return;
            }


            // Roll 0 moves left, 1 right, 2 up and 3 down. The step is taken only onto a non-null,
            // walkable floor.
            int roll = Game.rand.Next(4);

            int dirx = roll == 0 ? -1 : roll == 1 ? 1 : 0;
            int diry = roll == 2 ? -1 : roll == 3 ? 1 : 0;

            FloorType next = GameMap.instance.getFloorAt(posX + dirx, posY + diry);

            if(next != null && next.walkable)
            {
                posX += dirx;
                posY += diry;
            }

        }
        public Monster clone(int x,int y)
        {
            Monster mon = new Monster(name, hp, str, def, droppedItem1, droppedItem2, glyph, color);
            mon.posX = x;
            mon.posY = y;
            return mon;
        }

        /// <summary>
        /// These are templates only. Placed monsters are clones with their own int hp, so damage to
        /// a placed monster leaves these unchanged.
        /// </summary>
        public static Monster Slime = new Monster("Slime", 10, 3, 3, Item.Ichor, Item.Bottle, 115, Color4.LightGreen);
        public static Monster Kobold = new Monster("Kobold", 20, 5, 5, Item.WoodenSword, Item.MetalPiece, 107, Color4.Orange);
        public static Monster Goblin = new Monster("Goblin", 30, 8, 4, Item.Cloth, Item.MetalPiece, 103, Color4.OliveDrab);
        public static Monster Ogre = new Monster("Ogre", 35, 10, 8, Item.Cloth, Item.Mail, 111, Color4.Moccasin);
        public static Monster Minotaur = new Monster("Minotaur", 45, 15, 7, Item.Mail, Item.Bottle, 109, Color4.Sienna);
        public static Monster Troll = new Monster("Troll", 60, 20, 10, Item.Ivory, Item.Bone, 116, Color4.LightSlateGray);
        public static Monster Cyclops = new Monster("Cyclops", 75, 25, 15, Item.Bone, Item.SharpRock, 99, Color4.Goldenrod);
        public static Monster Naga = new Monster("Naga", 80, 25, 25, Item.Scale, Item.Scale, 110, Color4.CadetBlue);
        public static Monster Giant = new Monster("Giant", 90, 30, 20, Item.Tooth, Item.Tooth, 103, Color4.LightSalmon);
        public static Monster Titan = new Monster("Titan", 100, 35, 30, Item.MetalPlate, Item.MetalPlate, 116, Color4.Gold);
        public static Monster Boss = new Monster("Overlord",200,50,50,Item.Potion,Item.Potion,79,Color4.DarkRed);
    }
}
