/*
 * Holds the player, plus two pieces of game UI that act on it. ClickableText draws a one-line
 * option whose first letter is a hotkey, and reports clicks by key or by mouse. EndConsole shows
 * the win or death message; on Escape it resets the player, the map console and the map list to
 * start a new run. Player is a lazily created singleton with a name, stats, an inventory and five
 * equipment slots. equip, drop and equipItemMod together keep each slot, the item's equiped flag
 * and the str and def bonuses in step.
 */
using System;
using OpenTK.Graphics;
using System.Collections.Generic;
using OpenTK.Input;
using LD45.Consoles;
using LD45.LD45;

namespace LD45.LD45 {
    public class ClickableText {
        int posX;
        int posY;
        private string start;
        private string text;
        private int textLength;
        private bool clickable = false;
        private Key key;

        /// <summary>
        /// The first character is split off so it can be coloured as the hotkey hint. text needs at
        /// least one character, or Substring throws.
        /// </summary>
        public ClickableText(int posX, int posY, string text, Key key) {
            this.posX = posX;
            this.posY = posY;

            start = text.Substring(0, 1);
            this.text = text.Substring(1);
            // Holds the full length, so the hit test below with < stops at the last letter.
            textLength = text.Length;

            this.key = key;
        }

        /// <summary>
        /// Also records clickable for wasClicked, so render must run before wasClicked in a frame
        /// for the current state to apply. The text has three looks: grey when disabled, fully
        /// green when hovered, otherwise a green first letter followed by white text.
        /// </summary>
        public void render(bool clickable, OpenTK.Vector2 tilePos, BaseConsole console) {
            this.clickable = clickable;
            if (!clickable) {
                console.write(posX, posY, start + text, Color4.DimGray);
            }
            else if (tilePos.Y == posY && tilePos.X >= posX && tilePos.X < posX + textLength) {
                console.write(posX, posY, start + text, Color4.LimeGreen);
            }
            else {
                console.write(posX, posY, start, Color4.LimeGreen);
                console.write(posX+1, posY, text, Color4.White);
            }
        }

        /// <summary>
        /// A key press counts wherever the mouse is, while a mouse press counts only if the hovered
        /// cell lies on the text. Both use just-pressed checks, so a held key or button fires once.
        /// </summary>
        public bool wasClicked(OpenTK.Vector2 tilePos) {
            if (!clickable) {
                return false;
            }
            if (InputController.wasKeyJustPressed(key)) {
                return true;
            }
            if (InputController.wasMouseJustPressed()) {
                if (tilePos.Y == posY && tilePos.X >= posX && tilePos.X < posX + textLength) {
                    return true;
                }
            }
            return false;
        }
    }

    public class EndConsole : BaseConsole {

        /// <summary>
        /// Static flag that says whether the end screen is up; showEnd sets it and Escape in update
        /// clears it.
        /// </summary>
        public static bool show = false;

        public EndConsole(int px, int py, int w, int h) : base(px, py, w, h) {
            clear();
        }

        public override void update() {
            base.update();
            // Escape rebuilds the run in this order: reset the player, reset the map console,
            // replace the map list with one freshly loaded outside map, then point the map console
            // at that map.
            if (InputController.wasKeyJustPressed(Key.Escape)) {
                show = false;

                Player.getInstance().reset();

                MapConsole.instance.reset();

                GameMap.maps = new List<GameMap>();
                GameMap firstMap = new GameMap();
                firstMap.loadOutside();
                GameMap.maps.Add(firstMap);
                MapConsole.instance.setMap(GameMap.maps[0], true);
            }
        }

        /// <summary>
        /// Clears the console before writing so no earlier message remains; both cases write the
        /// same restart hint at row 16.
        /// </summary>
        public void showEnd(bool victory) {
            if (victory) {
                clear();
                write(11, 13, "The evil overlord is no more", Color4.White);
                write(11, 14, "    You were successful", Color4.White);
                write(11, 16, "press escape to start again", Color4.White);
            }
            else {
                clear();
                write(17, 13, "You have died...", Color4.White);
                write(11, 16, "press escape to start again", Color4.White);
            }
            show = true;
        }
    }

    public class Player
    {
        /// <summary>
        /// Created on the first getInstance call and then kept; reset changes this same object
        /// rather than replacing it.
        /// </summary>
        private static Player instance = null;
        public String name;

        public Item itemHead;
        public Item itemBody;
        public Item itemLegs;
        public Item itemHand1;
        public Item itemHand2;

        public static Player getInstance()
        {
            // The name list is built on every call but only used when the instance is first
            // created.
            List<String> names = new List<string>() { "Meltero", "Bredpol", "Kolur", "Agekal", "Nytyb", "Lanav", "Queor", "Supybo", "Bolika", "Lyardon", "Shyildray", "Onalu", "Er'eno", "Brennktan", "Poles", "Rhontnlor", "Anot", "Swaskelat", "Ustnd", "Ineeck", "Athttai", "Tinough", "Itach", "Honas", "Naleight", "Therhat", "Aldgh", "Essm", "Moralt", "Taiquesul", "Ardnhon", "Atit", "Waran", "Fekyc", "Tiaykim", "Toritai", "Titan", "Aw'per", "Inak", "Enthpol", "Emdyn", "Und'ang", "Erdyn", "Rakben", "Ghapgar", "Gagof", "Gaitia", "Danyt'u", "Cusonu", "Eshya", "Eng'chee", "Athoray", "Orm'kal", "Worir", "Engurn", "Onroth", "Onenth", "Hinwaret", "Rheina", "Tonrd", "Seetser", "Fahuna", "Gha'rod", "Kel'saya", "Umale", "Delvesrod", "Taundgar", "Renysir", "Dreephtan", "Tinelm", "Tiaough", "Em'atha", "Dyimnys", "Oldcha", "Tukir", "Rulili", "Kientris", "Risengi", "Kinutia", "Oldtom", "E'garban", "Ghaton", "Nyhata", "Wheum", "Eelmu", "Dynoar", "Qualeriss", "Neas", "Lyeir", "Om'bel", "Ageado", "Rekal", "Solak", "Osmem", "Engraka", "Cefem", "Shyghar", "Essirough", "En'tas", "Dyntan", "Sayighta", "Rankala", "Fiphris", "Ightia", "Rod'delu", "Rodebel", "Therachcha", "Turrod", "Atoper", "Honwnys", "Ivesu", "Levl", "Lylereld", "Oldaldack", "Haiw" };
            if (instance == null)
            {
                Random rng = new Random();
                instance = new Player(names[rng.Next(names.Count)]);
            }
            return instance;
        }

        public int playerGlyph = 1;
        public int posX = 24, posY = 29;

        public List<Item> inventory = new List<Item>();

        public int HP = 20, HPMax = 20;

        public int str = 5;
        public int def = 5;

        /// <summary>
        /// This constructor has no access modifier, so it is private and getInstance is the only
        /// way to get a Player.
        /// </summary>
        Player(String name)
        {
            this.name = name;
        }

        /// <summary>
        /// Restores the state for a new run: a new random name, an empty inventory, empty slots and
        /// base stats. posX, posY and playerGlyph are not changed here.
        /// </summary>
        public void reset()
        {
            List<String> names = new List<string>() { "Meltero", "Bredpol", "Kolur", "Agekal", "Nytyb", "Lanav", "Queor", "Supybo", "Bolika", "Lyardon", "Shyildray", "Onalu", "Er'eno", "Brennktan", "Poles", "Rhontnlor", "Anot", "Swaskelat", "Ustnd", "Ineeck", "Athttai", "Tinough", "Itach", "Honas", "Naleight", "Therhat", "Aldgh", "Essm", "Moralt", "Taiquesul", "Ardnhon", "Atit", "Waran", "Fekyc", "Tiaykim", "Toritai", "Titan", "Aw'per", "Inak", "Enthpol", "Emdyn", "Und'ang", "Erdyn", "Rakben", "Ghapgar", "Gagof", "Gaitia", "Danyt'u", "Cusonu", "Eshya", "Eng'chee", "Athoray", "Orm'kal", "Worir", "Engurn", "Onroth", "Onenth", "Hinwaret", "Rheina", "Tonrd", "Seetser", "Fahuna", "Gha'rod", "Kel'saya", "Umale", "Delvesrod", "Taundgar", "Renysir", "Dreephtan", "Tinelm", "Tiaough", "Em'atha", "Dyimnys", "Oldcha", "Tukir", "Rulili", "Kientris", "Risengi", "Kinutia", "Oldtom", "E'garban", "Ghaton", "Nyhata", "Wheum", "Eelmu", "Dynoar", "Qualeriss", "Neas", "Lyeir", "Om'bel", "Ageado", "Rekal", "Solak", "Osmem", "Engraka", "Cefem", "Shyghar", "Essirough", "En'tas", "Dyntan", "Sayighta", "Rankala", "Fiphris", "Ightia", "Rod'delu", "Rodebel", "Therachcha", "Turrod", "Atoper", "Honwnys", "Ivesu", "Levl", "Lylereld", "Oldaldack", "Haiw" };
            Random rng = new Random();
            name = names[rng.Next(names.Count)];

            // Slots are nulled directly without reversing their bonuses through equipItemMod;
            // instead, str and def are set back to their base values below.
            inventory = new List<Item>();
            itemHead = null;
            itemBody = null;
            itemLegs = null;
            itemHand1 = null;
            itemHand2 = null;


            HP = 20;
            HPMax = 20;

            str = 5;
            def = 5;
        }

        /// <summary>
        /// Refuses once 35 items are carried. Otherwise it stores what item.clone() returns, not
        /// item itself, and reports the pickup in the info log.
        /// </summary>
        public bool pickup(Item item)
        {
            if (inventory.Count >= 35)
            {
                InfoConsole.addMessage("You are carrying too much stuff.");
                return false;
                    }
            else
            {
                inventory.Add(item.clone());
                InfoConsole.addMessage("You pick up the " + item.name);
                return true;
            }
        }

        /// <summary>
        /// returns ture if player is dead
        /// </summary>
        /// <param name="damage"></param>
        /// <returns></returns>
        public bool takeDamage(int damage)
        {
            // Defence is subtracted before HP, with a floor of zero. Example: a hit of 8 against
            // def 5 costs 3 HP, taking HP from 20 to 17, while a hit of 4 costs nothing. The
            // result is true once HP reaches 0 or below.
            damage -= this.def;
            if (damage < 0) damage = 0;
            InfoConsole.addMessage("You are hit for " +damage+ " damage");
            HP -= damage;
            return HP <= 0;
        }

        /// <summary>
        /// Try to drop the item (limit 5 items)
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool drop(Item item)
        {
            // A tile holds at most five items, and the item goes into the list that getItemAt
            // returns for the player's current cell.
            List<Item> list = GameMap.instance.getItemAt(this.posX, this.posY);
            if (list.Count < 5)
            {
                list.Add(item);
                inventory.Remove(item);
                // If the dropped item fills any slot, equip is called on it. Because the item is
                // flagged equiped, that call takes it off and removes its stat bonus.
                if (item == this.itemHead || item == this.itemBody || item == this.itemLegs || item == this.itemHand1 || item == this.itemHand2)
                    this.equip(item);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Works as a toggle. An equiped item is taken out of its slot; otherwise the item goes
        /// into the slot for its type, after the current occupant is unequipped. Items for which
        /// isEquipable() is false are ignored.
        /// </summary>
        public void equip(Item item)
        {
            if (!item.isEquipable()) return;
            if (item.equiped)
            {
                // The flag is cleared before equipItemMod so the bonus is subtracted rather than
                // added.
                item.equiped = false;
                this.equipItemMod(item);
                if (item.type == ItemType.Equipable_head)
                    this.itemHead = null;
                if (item.type == ItemType.Equipable_body)
                    this.itemBody = null;
                if (item.type == ItemType.Equipable_legs)
                    this.itemLegs = null;
                if (item.type == ItemType.Equipable_hand)
                {
                    // Hand items are matched by reference to find which of the two hand slots to
                    // free.
                    if (item == this.itemHand1)
                        this.itemHand1 = null;
                    else if (item == this.itemHand2)
                        this.itemHand2 = null;
                }
            }
            else
            {
                if (item.type == ItemType.Equipable_head)
                {
                    if (this.itemHead != null)
                    {
                        this.itemHead.equiped = false;
                        this.equipItemMod(this.itemHead);
                    }
                    this.itemHead = item;
                }
                if (item.type == ItemType.Equipable_body)
                {
                    if (this.itemBody != null)
                    {
                        this.itemBody.equiped = false;
                        this.equipItemMod(this.itemBody);
                    }
                    this.itemBody = item;
                }
                if (item.type == ItemType.Equipable_legs)
                {
                    if (this.itemLegs != null)
                    {
                        this.itemLegs.equiped = false;
                        this.equipItemMod(this.itemLegs);

                    }
                    this.itemLegs = item;
                }
                // Hand items fill slot 1, then slot 2. When both are full, the new item replaces
                // the one in slot 2.
                if (item.type == ItemType.Equipable_hand)
                {
                    if (this.itemHand1 == null)
                    {
                        this.itemHand1 = item;
                    }
                    else if (this.itemHand2 == null)
                    {
                        this.itemHand2 = item;
                    }
                    else
                    {
                        this.itemHand2.equiped = false;
                        this.equipItemMod(this.itemHand2);
                        this.itemHand2 = item;
                    }
                }
                // The flag is set first and then equipItemMod runs, so the bonus is added.
                // Example: an item with strMod 3 takes str from 5 to 8, and unequipping it later
                // brings str back to 5.
                item.equiped = true;
                this.equipItemMod(item);
            }
        }

        /// <summary>
        /// The direction depends only on item.equiped: true adds strMod and defMod, false subtracts
        /// them. Callers must set the flag first, and two calls with the same flag apply the change
        /// twice.
        /// </summary>
        public void equipItemMod (Item item)
        {
            if (item.equiped)
            {
                this.str += item.strMod;
                this.def += item.defMod;
            }
            else
            {
                this.str -= item.strMod;
                this.def -= item.defMod;
            }
        }
    }
}
