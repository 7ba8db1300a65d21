/*
 * Holds one level of the dungeon as a grid of floor types plus a list of items for each cell, and
 * runs each player turn on it. A static list keeps every level built so far, indexed by the depth
 * that MapConsole.instance.mapId tracks. Entry 0 is built from outside.txt when the class is first
 * used, and deeper entries come from MapGenerator when first reached. movePlayer turns a step into
 * an attack, a walk or a door change, then lets monsters act. Grids are indexed [x, y], with x the
 * column and y the row of the text layouts.
 */
using OpenTK;
using OpenTK.Graphics;
using LD45.Tools;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LD45.Consoles;

namespace LD45.LD45 {
    public class GameMap {
        /// <summary>
        /// Set by every constructor call, so it points at the most recently constructed map.
        /// </summary>
        public static GameMap instance;
        /// <summary>
        /// Index equals the depth in MapConsole.instance.mapId; entries are appended one at a time
        /// as the player first reaches a new depth.
        /// </summary>
        public static List<GameMap> maps = new List<GameMap>();

        private Player player;

        private FloorType[,] floors;

        public List<Monster> monsters = new List<Monster>();

        public Vector2 startPos;
        public Vector2 exitPos;
        public bool canScroll = true;

        /// <summary>
        /// init and the loaders create one list per cell, so in-range lookups never see null;
        /// addItem caps each list at five.
        /// </summary>
        private List<Item>[,] items;

        public int mapSizeX = 20;
        public int mapSizeY = 15;


        /// <summary>
        /// Runs once before GameMap is first used and builds depth 0. The constructor makes a
        /// bordered 20x15 grid that loadOutside then replaces, so outside.txt must be readable at
        /// that point.
        /// </summary>
        static GameMap() {
            GameMap startMap = new GameMap();
                startMap.loadOutside();
            maps.Add(startMap);
        }

        public GameMap() {
            instance = this;
            player = Player.getInstance();
            init(mapSizeX, mapSizeY);
        }

        /// <summary>
        /// Resets the grid to dirt with a ring of walls and empty item lists. For 20x15, cells with
        /// x of 0 or 19, or y of 0 or 14, become walls.
        /// </summary>
        public void init (int mapW, int mapH) {
            mapSizeX = mapW;
            mapSizeY = mapH;

            floors = new FloorType[mapSizeX, mapSizeY];
            items = new List<Item>[mapSizeX, mapSizeY];

            for(int x = 0; x < mapSizeX; x++) {
                for (int y = 0; y < mapSizeY; y ++) {
                    floors[x, y] = FloorType.DIRT;

                    items[x, y] = new List<Item>();

                    if (x == 0 || y == 0 || x == mapSizeX - 1 || y == mapSizeY - 1) {
                        floors[x, y] = FloorType.WALL;
                    }
                }
            }
        }

        public bool isCoordInvalid(int x, int y) {
            return x < 0 || y < 0 || x >= mapSizeX || y >= mapSizeY;
        }

        public FloorType getFloorAt(int x, int y) {
            if (isCoordInvalid(x, y)) {
                Console.WriteLine("trying to access map floor at " + x + ":" + y + " => out of bounds");
                return FloorType.NONE;
            }
            return floors[x, y];
        }
        
        /// <summary>
        /// Unlike getFloorAt, returns null for out-of-range coordinates, so callers must check
        /// before using the list.
        /// </summary>
        public List<Item> getItemAt(int x, int y) {
            if (isCoordInvalid(x, y)) {
                Console.WriteLine("trying to access map item at " + x + ":" + y + " => out of bounds");
                return null;
            }
            return items[x, y];
        }

        public void setFloor(int x, int y, FloorType floor) {
            if (isCoordInvalid(x, y)) {
                return;
            }
            floors[x, y] = floor;
        }

        /// <summary>
        /// Ignores out-of-range cells and any item beyond the fifth on a cell, and returns nothing
        /// to tell the caller.
        /// </summary>
        public void addItem(int x, int y, Item item) {
            if(isCoordInvalid(x, y)) {
                return;
            }

            if (items[x, y].Count < 5) {
                items[x, y].Add(item);
            }
        }

        /// <summary>
        /// x and y are a step offset from the player's position, not a target cell. Each call is
        /// one turn: a blocked step or a hit on a surviving monster still lets monsters act
        /// afterwards, while a door change returns before they do.
        /// </summary>
        public void movePlayer(int x, int y) {
            Monster attackedMonster = null;
            if (getFloorAt(player.posX + x, player.posY + y).walkable) { // can I move here?

                //did I attack?
                foreach (Monster monster in monsters) {
                    if (monster.posX == player.posX + x && monster.posY == player.posY + y) {
                        attackedMonster = monster;
                        // A true result from takeDamage is handled as a kill: a message, the end
                        // screen when the name matches the boss, a loot roll and removal.
                        if (monster.takeDamage(player.str)) {
                            InfoConsole.addMessage("You killed the " + monster.name);
                            if (monster.name == Monster.Boss.name) {
                                MainConsole.instance.deathConsole.showEnd(true);
                            }
                            //monster died, may drop items
                            Item droppedItem = monster.dropItem();
                            if (droppedItem != null) {
                                // The drop lands on the monster's cell and is cloned, so the
                                // ground holds its own object rather than the one the monster
                                // returned.
                                addItem(player.posX + x, player.posY + y, droppedItem.clone());
                            }
                            //remove it from the list
                            monsters.Remove(monster);
                            // Leaving the loop right after Remove is required, since continuing a
                            // foreach over a List<T> after changing it throws. attackedMonster
                            // stays set to the dead monster, so the player does not step in this
                            // turn.
                            break;
                        }
                    }
                }

                //if nothing was attacked, I walk! 
                if(attackedMonster == null) {
                    player.posX += x;
                    player.posY += y;

                    //did I enter a door?
                    if (player.posX == exitPos.X && player.posY == exitPos.Y) {

                        // are there new levels to be gen?
                        if(GameMap.maps.Count <= MapConsole.instance.mapId + 1) {
                            GameMap.maps.Add(createNewMap());
                        }
                        MapConsole.instance.mapId++;
                        MapConsole.instance.setMap(GameMap.maps[MapConsole.instance.mapId], true);
                        if (MapConsole.instance.mapId == 1) {
                            InfoConsole.addMessage("You enter the cave.");
                        } else if (MapConsole.instance.mapId == 10) {
                            InfoConsole.addMessage("You enter the overlord lair...");
                        } else {
                            InfoConsole.addMessage("You go deeper into the cave.");
                        }
                        return;
                    }
                    else if (player.posX == startPos.X && player.posY == startPos.Y) {
                        // On depth 0 the start tile has no level above it, so the turn ends here
                        // and monsters do not move.
                        if (MapConsole.instance.mapId == 0) {
                            return;
                        }
                        MapConsole.instance.mapId--;
                        MapConsole.instance.setMap(GameMap.maps[MapConsole.instance.mapId], false);
                        if (MapConsole.instance.mapId == 0) {
                            InfoConsole.addMessage("You get out of the cave.");
                        } else {
                            InfoConsole.addMessage("You return to the previous floor of the cave.");
                        }
                        return;
                    }
                }
            }

            
            // At this point attackedMonster is either the one that was hit and survived, which
            // strikes back, or null, in which case every monster moves.
            foreach (Monster monster in monsters) {
                // A killed monster is already out of the list, so after a kill no monster strikes
                // back and every survivor moves.
                if (attackedMonster == monster) {
                    if (player.takeDamage(monster.str)) {
                        MainConsole.instance.gameOver(monster);
                    }
                }else {
                    monster.moveAround();
                }
            }
        }
        
        /// <summary>
        /// Each line of outside.txt is one row. The width comes from the first line, so every other
        /// line must be at least that long. Here 'O' is the door down and 'X' is the arrival point.
        /// </summary>
        public void loadOutside() {
            string[] map = File.ReadAllLines("LD45/Data/outside.txt");
            mapSizeY = map.Length;
            mapSizeX = map[0].Length;

            floors = new FloorType[mapSizeX, mapSizeY];
            items = new List<Item>[mapSizeX, mapSizeY];
            canScroll = false;
            for (int y = 0; y < mapSizeY; y++) {
                for (int x = 0; x < mapSizeX; x++) {
                    items[x, y] = new List<Item>();
                    // Characters not listed leave the cell at the array's default value. '='
                    // becomes a wall when Next(10) returns 0 to 3, four times in ten; '*' gets an
                    // item half the time, split evenly between Wood and Rock.
                    switch (map[y][x]) {
                        case ' ':
                        floors[x, y] = FloorType.NONE;
                        break;
                        case '#':
                        floors[x, y] = FloorType.WALL;
                        break;
                        case '=':
                        floors[x, y] = Game.rand.Next(10) < 4 ? FloorType.WALL : FloorType.DIRT;
                        break;
                        case '.':
                        floors[x, y] = FloorType.DIRT;
                        break;
                        case ',':
                        floors[x, y] = FloorType.ROAD;
                        break;
                        case '*':
                        floors[x, y] = FloorType.DIRT;
                        if(Game.rand.Next(10) < 5) {
                            items[x,y].Add(Game.rand.Next(10) <5 ? Item.Wood : Item.Rock);
                        }
                        break;
                        case 'O':
                        floors[x, y] = FloorType.DOOR;
                        exitPos = new Vector2(x, y);
                        break;
                        case 'X':
                        floors[x, y] = FloorType.DIRT;
                        startPos = new Vector2(x, y);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same grammar as loadOutside, but 'O' and 'X' are both door tiles with their
        /// roles swapped: 'O' sets startPos, the way back up, and 'X' sets exitPos, the way down.
        /// </summary>
        public void testInside() {


            string[] map = File.ReadAllLines("LD45/Data/inside.txt");
            mapSizeY = map.Length;
            mapSizeX = map[0].Length;

            floors = new FloorType[mapSizeX, mapSizeY];
            items = new List<Item>[mapSizeX, mapSizeY];
            canScroll = true;
            for (int y = 0; y < mapSizeY; y++) {
                for (int x = 0; x < mapSizeX; x++) {
                    items[x, y] = new List<Item>();
                    switch (map[y][x]) {
                        case ' ':
                        floors[x, y] = FloorType.NONE;
                        break;
                        case '#':
                        floors[x, y] = FloorType.WALL;
                        break;
                        case '=':
                        floors[x, y] = Game.rand.Next(10) < 4 ? FloorType.WALL : FloorType.DIRT;
                        break;
                        case '.':
                        floors[x, y] = FloorType.DIRT;
                        break;
                        case ',':
                        floors[x, y] = FloorType.ROAD;
                        break;
                        case '*':
                        floors[x, y] = FloorType.DIRT;
                        if(Game.rand.Next(10) < 5) {
                            items[x,y].Add(Game.rand.Next(10) <5 ? Item.Wood : Item.Rock);
                        }
                        break;
                        case 'O':
                        floors[x, y] = FloorType.DOOR;
                        startPos = new Vector2(x, y);
                        break;
                        case 'X':
                        floors[x, y] = FloorType.DOOR;
                        exitPos = new Vector2(x, y);
                        break;
                    }
                }
            }
    }

    /// <summary>
    /// Builds the map for the depth after the current MapConsole.instance.mapId.
    /// </summary>
    public GameMap createNewMap() {
        return new MapGenerator().generateMap(MapConsole.instance.mapId + 1);
    }
   }
}
