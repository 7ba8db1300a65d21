/*
 * Defines item templates and crafting recipes. Each Item carries a display glyph and colour, a
 * name and description, and a type that decides whether it can be equipped. It also has strength
 * and defence modifiers and an equiped flag. The static fields are shared templates, and code that
 * hands an item to the player or the ground calls clone so each copy gets its own equiped state.
 * ItemRecipe pairs two ingredient templates with a result, and the inventory menu scans recipes by
 * ingredient name in either order.
 */
using OpenTK;
using OpenTK.Graphics;
using LD45.Tools;
using System.Collections.Generic;
using System.Linq;

namespace LD45.LD45 {
    public class Item {
        public string name;
        public int glyph;
        public Color4 color;
        public string description;
        public ItemType type;

        /// <summary>
        /// Starts false on every new object, clones included, since no constructor takes it.
        /// </summary>
        public bool equiped = false;

        /// <summary>
        /// The five-argument constructor sets both modifiers to 0.
        /// </summary>
        public int strMod;
        public int defMod;

        public Item(string name, string description, ItemType type, int glyph, Color4 color)
            : this(name, description, type, glyph, color, 0, 0) { }

        public Item(string name, string description, ItemType type, int glyph, Color4 color, int strMod, int defMod) {
            this.name = name;
            this.description = description;
            this.type = type;
            this.glyph = glyph;
            this.color = color;
            this.strMod = strMod;
            this.defMod = defMod;
        }

        /// <summary>
        /// Only the four Equipable types count; Normal and usable_drink items are used through
        /// crafting or drinking instead.
        /// </summary>
        public bool isEquipable() {
            return type == ItemType.Equipable_head || type == ItemType.Equipable_body || type == ItemType.Equipable_legs || type == ItemType.Equipable_hand;
        }

        // Usable Items
        public static Item Potion = new Item("Potion", "A smelly potion made from slime ichor", ItemType.usable_drink, 173, Color4.LightGreen);
        /// <summary>
        /// Ichor and Bottle combine into Potion through the recipe list; Potion is the only
        /// usable_drink template here.
        /// </summary>
        public static Item Ichor = new Item("Ichor", "The gooey remains of a slime", ItemType.Normal, 247, Color4.LightGreen);
        public static Item Bottle = new Item("Bottle", "A small empty bottle", ItemType.Normal, 173, Color4.White);

        // Materials
        public static Item Wood = new Item("Wood", "A small piece of wood", ItemType.Normal, 6, Color4.SaddleBrown);
        /// <summary>
        /// Rock appears in several recipes, so its result depends on the other slot: with Rock it
        /// gives Sharp Rock, with Metal Piece an Iron Sword, and with Metal Plate a Plate Helm.
        /// </summary>
        public static Item Rock = new Item("Rock", "A cold hard rock", ItemType.Normal, 42, Color4.Gray);
        public static Item SharpRock = new Item("Sharp Rock", "A sharp rock, carful with that", ItemType.Normal, 42, Color4.White);
        public static Item MetalPiece = new Item("Metal Piece", "A piece of metal, could be usefull", ItemType.Normal, 22, Color4.Silver, 0, 5);
        public static Item Cloth = new Item("Cloth", "Some cloth, it is a bit dirty", ItemType.Normal, 4, Color4.Beige);
        public static Item Mail = new Item("Chain Mail", "A chunk of chain mail", ItemType.Normal, 178, Color4.Gray);

        public static Item Ivory = new Item("Ivory", "A bit of ivory. Not really usefull", ItemType.Normal, 96, Color4.Ivory);
        public static Item Bone = new Item("Bone", "A dirty bone with some flesh still on it", ItemType.Normal, 244, Color4.Ivory);
        public static Item Scale = new Item("Scale", "The scales of a naga, the shimmer", ItemType.Normal, 30, Color4.CadetBlue); // Naga
        public static Item Tooth = new Item("Tooth", "A very large tooth, still wet", ItemType.Normal, 178, Color4.Ivory);
        public static Item MetalPlate = new Item("Metal Plate", "A plate of nice hard metal", ItemType.Normal, 178, Color4.Goldenrod);

        // Metal Stuff
        public static Item MetalHelm = new Item("Metal Helm", "A crude head protector. Quite heavy", ItemType.Equipable_head, 2, Color4.Silver, 0, 5);
        /// <summary>
        /// Equipable templates carry their bonus in strMod or defMod, and their type decides which
        /// equipment slot they belong to.
        /// </summary>
        public static Item WoodenSword = new Item("Wooden Sword", "A basic sword made of hard wood", ItemType.Equipable_hand, 25, Color4.Peru, 3, 0);
        public static Item MetalSword = new Item("Iron Sword", "A not-very-good metal sword ", ItemType.Equipable_hand, 25, Color4.Silver, 8, 0);

        public static Item ClothArmor = new Item("Cloth Armor", "This can technicaly be called armor...", ItemType.Equipable_body, 3, Color4.DarkKhaki, 0, 3);
        public static Item MetalClothArmor = new Item("Metal Cloth Armor", "A piece of cloth with rusty plating", ItemType.Equipable_body, 3, Color4.DarkGray, 0, 6);

        public static Item ChainBoots = new Item("Chain Boots", "A pair of unconfortable boots", ItemType.Equipable_legs, 19, Color4.Silver, 0, 4);
        public static Item Flail = new Item("Flail", "A rudimentary flail", ItemType.Equipable_hand, 19, Color4.Silver, 20, 0);

        // Bonus craft stuff
        public static Item BoneSpear = new Item("Bone Spear", "A rudimentary flail", ItemType.Equipable_hand, 24, Color4.Ivory, 25, 0);
        public static Item ScaleArmor = new Item("Scale Armor", "A rudimentary flail", ItemType.Equipable_body, 3, Color4.CadetBlue, 0, 12);
        public static Item ScaleAxe = new Item("Scale Axe", "A rudimentary flail", ItemType.Equipable_hand, 80, Color4.CadetBlue, 35, 0);
        public static Item BoneHelm = new Item("BoneHelm", "A rudimentary flail", ItemType.Equipable_head, 2, Color4.Ivory, 0, 8);
        public static Item PlateArmor = new Item("Plate Armor", "A rudimentary flail", ItemType.Equipable_body, 3, Color4.Silver, 0, 16);
        public static Item PlateBoots = new Item("Plate Boots", "A rudimentary flail", ItemType.Equipable_legs, 19, Color4.Silver, 0, 8);
        public static Item PlateHelm = new Item("Plate Helm", "A rudimentary flail", ItemType.Equipable_head, 2, Color4.Silver, 0, 10);
        /// <summary>
        /// Copies every constructor field and leaves equiped at false, so a cloned item starts
        /// unequipped.
        /// </summary>
        public Item clone() {
            return new Item(name, description, type, glyph, color, strMod, defMod);
        }
    }

    /// <summary>
    /// The lookup ignores ingredient order, so each pair needs only one entry.
    /// </summary>
    public class ItemRecipe {
        public Item item1;
        public Item item2;
        public Item result;

        private ItemRecipe(Item item1, Item item2, Item result) {
            this.item1 = item1;
            this.item2 = item2;
            this.result = result;
        }

        /// <summary>
        /// Entries refer to the Item templates themselves, but matching is by name, so cloned
        /// inventory items still match. A pair of equal ingredients, such as Rock with Rock, needs
        /// two separate inventory entries, because picking the same entry twice only deselects it.
        /// </summary>
        public static List<ItemRecipe> recipes = new List<ItemRecipe>(){
            new ItemRecipe(Item.SharpRock, Item.Wood, Item.WoodenSword),
            new ItemRecipe(Item.Rock, Item.Rock, Item.SharpRock),
            new ItemRecipe(Item.Bottle, Item.Ichor, Item.Potion),
            new ItemRecipe(Item.MetalPiece, Item.MetalPiece, Item.MetalHelm),
            new ItemRecipe(Item.Rock, Item.MetalPiece, Item.MetalSword),
            new ItemRecipe(Item.Cloth, Item.Cloth, Item.ClothArmor),
            new ItemRecipe(Item.Cloth, Item.MetalPiece, Item.MetalClothArmor),
            new ItemRecipe(Item.Mail, Item.Cloth, Item.ChainBoots),
            new ItemRecipe(Item.Mail, Item.MetalPiece, Item.Flail),
            // Bonus craft stuff
            new ItemRecipe(Item.Bone, Item.Bone, Item.BoneSpear),
            new ItemRecipe(Item.Scale, Item.Scale, Item.ScaleArmor),
            new ItemRecipe(Item.Scale, Item.Bone, Item.ScaleAxe),
            new ItemRecipe(Item.Bone, Item.Tooth, Item.BoneHelm),
            new ItemRecipe(Item.MetalPlate, Item.MetalPlate, Item.PlateArmor),
            new ItemRecipe(Item.MetalPlate, Item.Cloth, Item.PlateBoots),
            new ItemRecipe(Item.MetalPlate, Item.Rock, Item.PlateHelm),
        };
    }
}
