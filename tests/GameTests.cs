/*
 * Runs the game's own load handler once and then drives it frame by frame through the consoles'
 * update and render calls, faking input by writing InputController's private static state through
 * reflection. The static constructor builds the single Game, and each instance constructor plays
 * an Escape frame on the end screen and clears the inventory menu's build slots and drop mode.
 * Every input helper follows the same order: reset all input, set one key or click, call an
 * update, reset again. Assertions read screens back as glyph codes through getChar, and read
 * private fields through the Get helper.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using LD45.Consoles;
using LD45.LD45;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Input;
using Xunit;

// The game rests on static singletons, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LD45.Tests
{
    /// <summary>
    /// Drives the game as Game joins it: one window and its load handler, then the consoles'
    /// own update calls. Each test begins with Escape on the end screen, which restarts the game.
    /// </summary>
    public class GameTests
    {
        /// <summary>
        /// Static, so one window is created and loaded for the whole run; every test reaches the
        /// consoles through this instance.
        /// </summary>
        static readonly Game game;
        /// <summary>
        /// Field initializers run before the constructor body, so the player and menu are fetched
        /// before the Escape frame; the tests go on using these same references afterwards.
        /// </summary>
        readonly Player player = Player.getInstance();
        /// <summary>
        /// The static constructor always runs before the first instance is built, so
        /// MainConsole.instance already exists when this initializer reads its private menuConsole
        /// field.
        /// </summary>
        readonly MenuConsole menu = Get<MenuConsole>(MainConsole.instance, "menuConsole");
        /// <summary>
        /// Assigned in the constructor, after the Escape frame, because it is read out of the menu.
        /// </summary>
        readonly InventoryMenu inventory;

        static GameTests()
        {
            game = new Game();
            // Calls the load handler directly, with the game as sender. Run is never called here,
            // so no frame happens unless a test calls update or render itself.
            game.load(game, EventArgs.Empty);
        }

        public GameTests()
        {
            // One frame with Escape down on the end screen, followed by Release so the key is not
            // still down when the test's first update runs.
            Press(Key.Escape);
            MainConsole.instance.deathConsole.update();
            Release();
            inventory = Get<InventoryMenu>(menu, "invMenu");
            // The build slots and drop mode are reset here explicitly, so a test that leaves them
            // set cannot affect the next one.
            inventory.clearCraftItem();
            inventory.drop = false;
        }

        /// <summary>
        /// A Type as owner selects a static field of that type: the target passed to GetValue is
        /// then null. Any other owner selects an instance field of that object's runtime type. An
        /// unknown name leaves field null, and the GetValue call then throws; a wrong T fails at
        /// the cast.
        /// </summary>
        static T Get<T>(object owner, string name)
        {
            Type type = owner as Type ?? owner.GetType();
            FieldInfo field = type.GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
            return (T) field.GetValue(owner is Type ? null : owner);
        }

        /// <summary>
        /// Sets InputController's state as its update would leave it in the frame a key goes down.
        /// </summary>
        static void Press(Key key)
        {
            // Release runs first, so exactly one key is down. The list is indexed by the key's
            // enum value.
            Release();
            Get<List<bool>>(typeof(InputController), "isKeyDownThisFrameList")[(int) key] = true;
        }

        static void Click()
        {
            Release();
            // Only the flag that update reads as a press in this frame is set; no button state is
            // written.
            typeof(InputController).GetField("isMousePressedThisFrame", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
        }

        static void Release()
        {
            // Invokes InputController's private static init. The mouse flag is then set false
            // separately, so Press and Click both start from no input at all.
            typeof(InputController).GetMethod("init", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            typeof(InputController).GetField("isMousePressedThisFrame", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        }

        /// <summary>
        /// Points at the inventory cell (x, y): the inventory sits at pixel (50, 50) with 10-pixel cells.
        /// </summary>
        void PointAt(int x, int y)
        {
            // Aims at the centre of the cell. For example, cell (27, 6) gives pixel (50 + 270 + 5,
            // 50 + 60 + 5) = (325, 115). The update then lets the menu react to that position.
            inventory.updateMousePos(50 + x * 10 + 5, 50 + y * 10 + 5);
            inventory.update();
        }

        void ClickInventory(int x, int y)
        {
            // The click is set before PointAt so that the single update inside PointAt sees the
            // position and the press together.
            Click();
            PointAt(x, y);
            Release();
        }

        /// <summary>
        /// The inventory grid holds item i at column 27 + 2 * (i % 5), row 6 + 2 * (i / 5).
        /// </summary>
        void ClickItem(int index)
        {
            // Five items per row, one spare cell between them. Index 7 gives column 27 + 2 * 2 =
            // 31 and row 6 + 2 * 1 = 8.
            ClickInventory(27 + 2 * (index % 5), 6 + 2 * (index / 5));
        }

        /// <summary>
        /// Renders the menu first, as each frame does, since a button only answers once rendered.
        /// </summary>
        void PressInMenu(Key key)
        {
            menu.render();
            Press(key);
            menu.update();
            Release();
        }

        static string Text(BaseConsole console, int x, int y, int length)
        {
            // Each glyph code is cast straight to a char. Expected strings can therefore be plain
            // text only where the code page agrees with ASCII.
            return new string(Enumerable.Range(x, length).Select(i => (char) console.getChar(i, y).glyph).ToArray());
        }

        static string LastMessage()
        {
            // Reads the static InfoConsole instance, then its private line2 field, which the tests
            // check as the latest message.
            return Get<string>(Get<InfoConsole>(typeof(InfoConsole), "instance"), "line2");
        }

        [Fact]
        public void LoadBuildsTheScreensAndTheTitleFadesIn()
        {
            Assert.Same(game.mainConsole, MainConsole.instance);
            // The player's start matches the 'X' in the map file. The file is indexed row by posY,
            // then column by posX, and is found relative to the test's working directory.
            Assert.Equal('X', File.ReadAllLines("LD45/Data/outside.txt")[player.posY][player.posX]);
            Assert.Same(GameMap.maps[0], GameMap.instance);
            // The frame is drawn in white box-drawing glyphs, its corner over the line's end.
            BaseConsole borders = Get<BaseConsole>(MainConsole.instance, "borders");
            // In code page 437, 218 is the top-left corner and 196 is the horizontal line.
            Assert.Equal(218, borders.getChar(0, 0).glyph);
            Assert.Equal(196, borders.getChar(1, 0).glyph);
            Assert.Equal(Color4.White, borders.getChar(1, 0).color);

            // Sets the static frame time that the title's update reads. One half-second step
            // leaves the title's red channel at 0.25.
            Game.frameTime = 0.5f;
            game.titleConsole.update();
            game.titleConsole.render();
            Assert.Equal(0.25f, game.titleConsole.getChar(30, 5).color.R);
            Assert.Equal("LD45", Text(game.titleConsole, 30, 5, 4));

            // Enter is left down here. The next test's constructor clears it, because Press calls
            // Release first.
            Press(Key.Enter);
            game.titleConsole.update();
            Assert.False(Game.showTitle);
        }

        [Fact]
        public void WalkingStepsOntoDirtAndRoadButNotIntoWallsOrOffTheMap()
        {
            GameMap map = GameMap.instance;
            // The test depends on the tiles around the start in the map file: wall to the south,
            // road to the north, dirt north-west of the start.
            int x = player.posX, y = player.posY;
            Assert.Same(FloorType.WALL, map.getFloorAt(x, y + 1));
            // movePlayer takes a step (dx, dy). A wall leaves the position unchanged.
            map.movePlayer(0, 1);
            Assert.Equal(y, player.posY);

            Assert.Same(FloorType.ROAD, map.getFloorAt(x, y - 1));
            map.movePlayer(0, -1);
            Assert.Equal(y - 1, player.posY);

            Assert.Same(FloorType.DIRT, map.getFloorAt(x - 1, y - 1));
            map.movePlayer(-1, 0);
            Assert.Equal(x - 1, player.posX);

            // From column 0, a step west would leave the map, so the position stays at 0.
            player.posX = 0;
            map.movePlayer(-1, 0);
            Assert.Equal(0, player.posX);
        }

        [Fact]
        public void HoverNamesTheMonsterElseTheItemsElseTheFloor()
        {
            // Map cell (10, 25) is road; the map view starts at pixel (10, 40).
            MainConsole main = MainConsole.instance;
            // Pixel = view origin + cell * 10 + 5, giving (10 + 100 + 5, 40 + 250 + 5) = (115,
            // 295).
            main.updateMousePos(10 + 10 * 10 + 5, 40 + 25 * 10 + 5);
            main.update();
            Assert.Equal(" :Road ", Text(main, 52, 33, 7));

            // A clone is added, so the shared Rock template never sits on the map.
            GameMap.instance.addItem(10, 25, Item.Rock.clone());
            // The mouse is not moved again; each update reports the cell's new contents, one item
            // giving its name.
            main.update();
            Assert.Equal(" :Rock ", Text(main, 52, 33, 7));

            GameMap.instance.addItem(10, 25, Item.Wood.clone());
            main.update();
            // Two items show a count in place of a name.
            Assert.Equal(" :2Items ", Text(main, 52, 33, 9));

            // A monster on the cell is named ahead of the items under it.
            GameMap.instance.monsters.Add(Monster.Slime.clone(10, 25));
            main.update();
            Assert.Equal(" :Slime ", Text(main, 52, 33, 8));
        }

        [Fact]
        public void PickingUpTakesOneItemOrListsSeveralUpToThirtyFiveCarried()
        {
            // Keeps the list returned for the tile, so later changes on the tile can be read
            // through this reference.
            List<Item> floor = GameMap.instance.getItemAt(player.posX, player.posY);
            MainConsole.instance.update();
            Assert.False(menu.canPickItem);

            // The template itself is put down, so the NotSame check below shows that picking up
            // stores a copy, not this object.
            GameMap.instance.addItem(player.posX, player.posY, Item.Rock);
            MainConsole.instance.update();
            Assert.True(menu.canPickItem);
            PressInMenu(Key.P);
            Assert.Empty(floor);
            Assert.Equal("Rock", player.inventory[0].name);
            Assert.NotSame(Item.Rock, player.inventory[0]);
            Assert.Equal("You pick up the Rock", LastMessage());

            // With two items on the tile, P opens a numbered list instead of picking one up.
            floor.AddRange(new[] { Item.Rock, Item.Wood });
            MainConsole.instance.update();
            PressInMenu(Key.P);
            Assert.True(menu.isPickupMenuOpen);
            PickupMenu pickupMenu = Get<PickupMenu>(menu, "pickupMenu");
            Assert.Equal("1 Rock", Text(pickupMenu, 2, 4, 6));
            Assert.Equal("2 Wood", Text(pickupMenu, 2, 6, 6));

            // Number2 takes the second entry, Wood, and the Rock stays on the floor.
            PressInMenu(Key.Number2);
            Assert.Equal(new[] { Item.Rock }, floor);
            Assert.Equal("Wood", player.inventory[1].name);

            // Fills the inventory to 35 so the next pickup hits the limit; the item stays on the
            // floor.
            while (player.inventory.Count < 35)
            {
                player.inventory.Add(Item.Wood.clone());
            }
            PressInMenu(Key.Number1);
            Assert.Equal("You are carrying too much stuff.", LastMessage());
            Assert.Equal(35, player.inventory.Count);
            Assert.Single(floor);

            // C closes the list without taking anything.
            PressInMenu(Key.C);
            Assert.False(menu.isPickupMenuOpen);
        }

        [Fact]
        public void EquippingWearsAnItemWithItsModsAndTakesItOffAgain()
        {
            // Base strength is 5. The asserts below show the wooden sword adding 3 and the scale
            // axe adding 35.
            Item sword = Item.WoodenSword.clone(), ironSword = Item.MetalSword.clone(), axe = Item.ScaleAxe.clone();
            player.equip(sword);
            Assert.Same(sword, player.itemHand1);
            Assert.Equal(5 + 3, player.str);

            player.equip(ironSword);
            Assert.Same(ironSword, player.itemHand2);
            // The second hand is taken, so the axe replaces the metal sword. That sword is marked
            // as not worn, and its bonus is left out of 5 + 3 + 35.
            player.equip(axe);
            Assert.Same(axe, player.itemHand2);
            Assert.False(ironSword.equiped);
            Assert.Equal(5 + 3 + 35, player.str);

            // Equipping an item already worn takes it off again and removes its bonus.
            player.equip(sword);
            Assert.Null(player.itemHand1);
            Assert.False(sword.equiped);
            Assert.Equal(5 + 35, player.str);

            Item helm = Item.MetalHelm.clone(), rock = Item.Rock.clone();
            player.equip(helm);
            Assert.Equal(5 + 5, player.def);
            // A rock cannot be worn, so the stats stay as they were.
            player.equip(rock);
            Assert.False(rock.equiped);
            Assert.Equal(5 + 35, player.str);

            // Crafted armour goes to the body, head and legs, not to a hand.
            Item[] armour = { Item.ScaleArmor.clone(), Item.BoneHelm.clone(), Item.PlateBoots.clone() };
            Array.ForEach(armour, player.equip);
            Assert.Equal(armour, new[] { player.itemBody, player.itemHead, player.itemLegs });
        }

        [Fact]
        public void DroppingPutsTheItemOnTheTileAndTakesItOffButNotOntoAFullTile()
        {
            Item helm = Item.MetalHelm.clone(), rock = Item.Rock.clone();
            player.inventory.AddRange(new[] { helm, rock });
            // The helm is worn, so dropping it must also take it off: defence returns to the base
            // 5.
            player.equip(helm);

            Assert.True(player.drop(helm));
            Assert.Equal(new[] { helm }, GameMap.instance.getItemAt(player.posX, player.posY));
            Assert.DoesNotContain(helm, player.inventory);
            Assert.Null(player.itemHead);
            Assert.Equal(5, player.def);

            // With the helm already there, four more items make five on the tile. A further drop
            // then returns false, and the rock stays in the inventory.
            for (int i = 0; i < 4; i++)
            {
                GameMap.instance.addItem(player.posX, player.posY, Item.Wood.clone());
            }
            Assert.False(player.drop(rock));
            Assert.Contains(rock, player.inventory);
            Assert.Equal(5, GameMap.instance.getItemAt(player.posX, player.posY).Count);
        }

        [Fact]
        public void ClickingAnInventoryItemWearsItDrinksItOrPutsItInABuildSlot()
        {
            Item sword = Item.WoodenSword.clone(), potion = Item.Potion.clone(), rock = Item.Rock.clone();
            player.inventory.AddRange(new[] { sword, potion, rock });

            ClickItem(0);
            Assert.Same(sword, player.itemHand1);

            // The potion raises maximum HP from 20 to 30 and fills HP to 30. It is then used up,
            // which moves the rock to index 1.
            ClickItem(1);
            Assert.Equal(30, player.HPMax);
            Assert.Equal(30, player.HP);
            Assert.DoesNotContain(potion, player.inventory);

            // A rock can neither be worn nor drunk, so clicking it puts it in the first build
            // slot.
            ClickItem(1);
            Assert.Same(rock, Get<Item>(inventory, "itemCraft1"));

            // Cell (39, 1) is the close control. The flag is cleared again so that later steps run
            // with the menu open.
            ClickInventory(39, 1);
            Assert.True(inventory.close);
            inventory.close = false;

            // Pointing straight from the sword (item 0) to the rock (item 1) leaves none of the
            // sword's longer text.
            PointAt(27, 6);
            // The description line is row 24, 39 cells wide from column 1.
            PointAt(29, 6);
            Assert.Equal("A cold hard rock", Text(inventory, 1, 24, 39).Trim('\0'));
        }

        [Fact]
        public void CraftingTakesBothMaterialsAndGivesACopyOfTheRecipesResult()
        {
            Item rock1 = Item.Rock.clone(), rock2 = Item.Rock.clone(), wood = Item.Wood.clone();
            player.inventory.AddRange(new[] { rock1, rock2, wood });

            // One filled slot matches no recipe.
            inventory.pickItemForCraft(rock1);
            Assert.Null(inventory.checkForCraftItem());
            inventory.pickItemForCraft(rock2);
            // checkForCraftItem returns the recipe's template. craftItem removes both materials
            // and appends a clone of it to the end of the inventory.
            Assert.Same(Item.SharpRock, inventory.checkForCraftItem());
            inventory.craftItem();
            Item sharpRock = player.inventory.Last();
            Assert.Equal(new[] { wood, sharpRock }, player.inventory);
            Assert.NotSame(Item.SharpRock, sharpRock);
            Assert.Equal("Sharp Rock", sharpRock.name);

            inventory.pickItemForCraft(wood);
            inventory.pickItemForCraft(sharpRock);
            Assert.Same(Item.WoodenSword, inventory.checkForCraftItem());
            // Picking the wood again, while it sits in the first slot, empties that slot, and with
            // it the result.
            inventory.pickItemForCraft(wood);
            Assert.Null(inventory.checkForCraftItem());
            Assert.Null(Get<Item>(inventory, "itemCraft1"));
        }

        [Fact]
        public void APairWithoutARecipeCraftsNothing()
        {
            Item wood1 = Item.Wood.clone(), wood2 = Item.Wood.clone();
            player.inventory.AddRange(new[] { wood1, wood2 });
            inventory.pickItemForCraft(wood1);
            inventory.pickItemForCraft(wood2);
            Assert.Null(inventory.checkForCraftItem());
            // With no recipe result, crafting leaves the inventory unchanged.
            inventory.craftItem();
            Assert.Equal(new[] { wood1, wood2 }, player.inventory);
        }

        [Fact]
        public void DroppingAnItemInABuildSlotEmptiesTheSlot()
        {
            Item rock1 = Item.Rock.clone(), rock2 = Item.Rock.clone();
            player.inventory.AddRange(new[] { rock1, rock2 });
            ClickItem(0);
            ClickItem(1);
            // The third slot holds the result as soon as both material slots are filled.
            Assert.Same(Item.SharpRock, Get<Item>(inventory, "itemCraft3"));

            // Rendered before the D frame, as the menu is before its keys; that frame turns on
            // drop mode.
            inventory.render();
            Press(Key.D);
            inventory.update();
            Assert.True(inventory.drop);
            // In drop mode, clicking item 0 drops rock1 on the tile and empties its build slot and
            // the result slot.
            ClickItem(0);

            Assert.Contains(rock1, GameMap.instance.getItemAt(player.posX, player.posY));
            Assert.Null(Get<Item>(inventory, "itemCraft1"));
            Assert.Null(Get<Item>(inventory, "itemCraft3"));
            inventory.render();
            // Nothing is left to craft, so only rock2 remains in the inventory.
            inventory.craftItem();
            Assert.Equal(new[] { rock2 }, player.inventory);
        }

        [Fact]
        public void TheOutsideDoorLeadsDownToFloorOneAndItsStartDoorBackUp()
        {
            GameMap outside = GameMap.instance;
            MapConsole mapConsole = MapConsole.instance;
            // The player stands one cell south of the exit and then steps north onto it.
            player.posX = (int) outside.exitPos.X;
            player.posY = (int) outside.exitPos.Y + 1;
            outside.movePlayer(0, -1);

            // Entering the exit generates floor 1, making two maps.
            Assert.Equal(2, GameMap.maps.Count);
            Assert.Equal(1, mapConsole.mapId);
            GameMap floor1 = GameMap.maps[1];
            Assert.Same(floor1, GameMap.instance);
            Assert.Equal(floor1.startPos, new Vector2(player.posX, player.posY));
            Assert.Equal("You enter the cave.", LastMessage());
            // The scrolling view keeps the player in the middle of the 49x31 view.
            Assert.Equal(24, player.posX + mapConsole.posOffsetX);
            Assert.Equal(15, player.posY + mapConsole.posOffsetY);

            // Monsters are cleared so that stepping north off the start door and back onto it is
            // neither blocked nor answered by an attack.
            floor1.monsters.Clear();
            floor1.movePlayer(0, -1);
            floor1.movePlayer(0, 1);
            Assert.Equal(0, mapConsole.mapId);
            Assert.Same(outside, GameMap.instance);
            Assert.Equal(outside.exitPos, new Vector2(player.posX, player.posY));
            Assert.Equal("You get out of the cave.", LastMessage());

            // Going back through the exit reuses floor 1, and the map count stays at 2.
            outside.movePlayer(0, 1);
            outside.movePlayer(0, -1);
            Assert.Same(floor1, GameMap.instance);
            Assert.Equal(2, GameMap.maps.Count);
        }

        [Fact]
        public void FloorsAreSixtyByFortyWithDoorsAndTheLevelsMonsters()
        {
            // One generator builds every floor, so no floor keeps the rooms of the one before.
            MapGenerator generator = new MapGenerator();
            // The level number, 1 to 10, is passed to generateMap.
            GameMap[] levels = Enumerable.Range(1, 10).Select(generator.generateMap).ToArray();
            Assert.All(levels, level => Assert.All(level.monsters, m => Assert.Same(FloorType.DIRT, level.getFloorAt(m.posX, m.posY))));
            GameMap level1 = levels[0];
            Assert.Equal(60, level1.mapSizeX);
            Assert.Equal(40, level1.mapSizeY);
            Assert.Same(FloorType.DOOR, level1.getFloorAt((int) level1.startPos.X, (int) level1.startPos.Y));
            Assert.Same(FloorType.DOOR, level1.getFloorAt((int) level1.exitPos.X, (int) level1.exitPos.Y));
            Assert.All(level1.monsters, m => Assert.Contains(m.name, new[] { "Slime", "Kobold" }));

            GameMap level10 = levels[9];
            Assert.Single(level10.monsters, m => m.name == Monster.Boss.name);
            // On level 10 the exit is at the corner (0, 0), and that cell is a door.
            Assert.Equal(new Vector2(0, 0), level10.exitPos);
            Assert.Same(FloorType.DOOR, level10.getFloorAt(0, 0));
            Assert.All(level10.monsters, m => Assert.Contains(m.name, new[] { "Titan", "Overlord" }));
        }

        [Fact]
        public void WalkingIntoAMonsterHitsItAndASurvivorHitsBack()
        {
            int x = player.posX;
            Monster goblin = Monster.Goblin.clone(x + 1, player.posY);
            GameMap.instance.monsters.Add(goblin);

            GameMap.instance.movePlayer(1, 0);
            Assert.Equal(x, player.posX);
            // Goblin: 30 - (player strength 5 - goblin defence 4) = 29. Player: 20 - (goblin
            // strength 8 - player defence 5) = 17. The player does not move.
            Assert.Equal(30 - (5 - 4), goblin.hp);
            Assert.Equal(20 - (8 - 5), player.HP);

            // At 1 HP the goblin dies from this hit, does not strike back, and HP stays at 17.
            goblin.hp = 1;
            GameMap.instance.movePlayer(1, 0);
            Assert.DoesNotContain(goblin, GameMap.instance.monsters);
            Assert.Equal("You killed the Goblin", LastMessage());
            Assert.Equal(17, player.HP);
        }

        [Fact]
        public void DamageLessDefenceNeverGoesBelowZero()
        {
            Monster minotaur = Monster.Minotaur.clone(0, 0);
            // The player's strength does not exceed the minotaur's defence, so no damage is done,
            // 45 HP remain, and false means it survived.
            Assert.False(minotaur.takeDamage(player.str));
            Assert.Equal(45, minotaur.hp);

            Assert.False(player.takeDamage(Monster.Slime.str));
            Assert.Equal(20, player.HP);
        }

        [Fact]
        public void DeathShowsTheEndScreenStopsTheMapAndEscapeRestarts()
        {
            player.name = "Therachcha";
            menu.render();
            player.inventory.Add(Item.Rock.clone());
            // The Boss stands east of the player. Walking into it ends in the player's death.
            GameMap.instance.monsters.Add(Monster.Boss.clone(player.posX + 1, player.posY));
            GameMap.instance.movePlayer(1, 0);
            Assert.Equal("You died, killed by the Overlord", LastMessage());

            int x = player.posX;
            MainConsole.instance.update();
            Assert.True(EndConsole.show);
            Assert.Equal("You have died...", Text(MainConsole.instance.deathConsole, 17, 13, 16));
            // While the end screen shows, a movement key does not move the player.
            Press(Key.Left);
            MainConsole.instance.update();
            Assert.Equal(x, player.posX);

            // Escape restarts the game: the inventory is emptied, one map remains, and the player
            // is back at its start.
            Press(Key.Escape);
            MainConsole.instance.update();
            Assert.False(EndConsole.show);
            Assert.Empty(player.inventory);
            Assert.Single(GameMap.maps);
            Assert.Equal(GameMap.maps[0].startPos, new Vector2(player.posX, player.posY));
            menu.render();
            // The name is centred in 10 cells. "Therachcha" has length 10, so 5 - 10 / 2 = 0
            // leading spaces, and the name survives the restart.
            Assert.Equal((new string(' ', 5 - player.name.Length / 2) + player.name).PadRight(10), Text(menu, 1, 2, 10));
        }

        [Fact]
        public void KillingTheOverlordShowsTheVictoryScreen()
        {
            Monster overlord = Monster.Boss.clone(player.posX + 1, player.posY);
            // At 0 HP the Overlord dies from the player's first hit, which brings up the victory
            // text.
            overlord.hp = 0;
            GameMap.instance.monsters.Add(overlord);
            GameMap.instance.movePlayer(1, 0);
            Assert.True(EndConsole.show);
            Assert.Equal("The evil overlord is no more", Text(MainConsole.instance.deathConsole, 11, 13, 28));
        }

        [Fact]
        public void TheMouseIsMappedIntoTheLetterboxedView()
        {
            // At 1920x1200 the 640x360 view is scaled by 3 with 20 virtual units above and below,
            // so the centre of map cell (5, 7), at virtual (65, 115), lies at pixel (195, 405).
            game.ClientSize = new Size(1920, 1200);
            // The new size comes back from the X server, at times only with a later event.
            for (int i = 0; i < 100 && game.ClientSize.Width != 1920; i++)
            {
                System.Threading.Thread.Sleep(10);
                game.ProcessEvents();
            }
            // The resize handler is called directly, so it reads the new client size.
            game.resize(game, EventArgs.Empty);
            // 195 / 3 = 65; 405 / 3 - 20 = 115. Then (65 - 10) / 10 = 5.5 gives cell 5, and (115 -
            // 40) / 10 = 7.5 gives cell 7.
            game.mouseMove(game, new MouseMoveEventArgs(195, 405, 0, 0));
            MainConsole.instance.update();
            Assert.Equal(new Vector2(5, 7), MapConsole.instance.mapTilePos);
        }
    }
}
