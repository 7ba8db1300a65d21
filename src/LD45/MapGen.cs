/*
 * Generates a random dungeon level on a 60 by 40 grid. Corridors grow from a list of open
 * endpoints that begins with a checkpoint, and rooms attach to corridor ends. Extra rounds run
 * until minRooms rooms exist or the round limit is reached. A smoothing pass turns carved cells
 * into floor and the empty cells touching them into wall. The exit and monsters are placed in
 * rooms by level, and the scratch grid is copied into the GameMap as floor types. The tiles, rooms
 * and validStarts fields are reset or replaced on each call and shared by the helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using OpenTK;

namespace LD45.LD45
{
    public class MapGenerator
    {
        /// <summary>
        /// Scratch grid. 0 is empty and positive values are carved: 1 entry path, 2 corridor, 3 an
        /// endpoint that tried a room, 4 doorstep, 5 room floor. After smoothing it holds only 1,
        /// -1 for wall, and 0.
        /// </summary>
        int[,] tiles;

        Random rand = new Random();

        List<Room> rooms = new List<Room>();

        int mapW = 60;
        int mapH = 40;

        /// <summary>
        /// Endpoints that corridors and rooms grow from. Corridor ends are added, and dead ends and
        /// endpoints that received a room are removed.
        /// </summary>
        List<Point> validStarts = new List<Point>();

        int minRooms = 15;

        public MapGenerator()
        {

        }
        public GameMap generateMap(int mapLevel)
        {
            GameMap map = new GameMap();         
            map.init(mapW, mapH);
            for (int i = 0; i < mapW; i++)
            {
                for (int j = 0; j < mapH; j++)
                {
                    map.setFloor(i, j, FloorType.ROAD);
                }
            }

            //temp map
            tiles = new int[mapW, mapH];

            Point checkpoint;

            // Level 1 starts near the bottom edge: checkpoint (30, 35) and startPos (30, 38). That
            // start lies outside the region isValidPoint accepts, so the three cells below the
            // checkpoint are carved here by hand. Other levels start at the centre, (30, 20).
            if (mapLevel == 1)
            {
                checkpoint = new Point(mapW / 2, mapH - 5);
                tiles[checkpoint.X, checkpoint.Y+1] = 1;
                tiles[checkpoint.X, checkpoint.Y+2] = 1;
                tiles[checkpoint.X, checkpoint.Y+3] = 1;
                map.startPos = new Vector2(checkpoint.X, checkpoint.Y + 3);
            }
            else
            {
                checkpoint = new Point(mapW / 2, mapH / 2);
                map.startPos = new Vector2(checkpoint.X, checkpoint.Y);
            }

            tiles[checkpoint.X, checkpoint.Y] = 1;
            validStarts.Clear();
            rooms.Clear();
            validStarts.Add(checkpoint);

            //first secure part
            for (int i = 0; i < 20; i++)
            {
                tryTocreateCorridor();
            }
            // A successful corridor keeps its start in the list, so the first 20 attempts can
            // branch from the checkpoint. Removing it afterwards keeps any room from attaching
            // directly at the start.
            validStarts.Remove(checkpoint);

            //rest
            for (int i = 0; i < 30; i++)
            {
                tryTocreateRoom();
            }

            //max times this check tries to gen more rooms and corridors
            int langZaehler = 10;

            // Each extra round adds 20 corridor and 20 room attempts and stops early once there
            // are 15 rooms. After langZaehler rounds the map keeps whatever count it has.
            for (int i = 0; i < langZaehler; i++)
            {
                if (rooms.Count >= minRooms)
                    break;

                for (int j = 0; j < 20; j++)
                {
                    tryTocreateCorridor();
                }

                for (int j = 0; j < 20; j++)
                {
                    tryTocreateRoom();
                }
            }

            //smooth map 
            int[,] tiles2 = new int[mapW, mapH];

            // The outer ring is skipped so that all eight neighbour reads stay in range, and that
            // ring stays 0. No negatives exist yet, so sum > 0 means some neighbour, diagonals
            // included, is carved.
            for (int i = 1; i < mapW - 1; i++)
            {
                for (int j = 1; j < mapH - 1; j++)
                {
                    int sum = tiles[i - 1, j - 1] + tiles[i - 1, j] + tiles[i - 1, j + 1] +
                                tiles[i, j - 1] + tiles[i, j + 1] +
                                tiles[i + 1, j - 1] + tiles[i + 1, j] + tiles[i + 1, j + 1];

                    tiles2[i, j] = tiles[i, j] > 0 ? 1 : sum > 0 ? -1 : 0;
                }
            }
            // Results were written to a separate grid, so walls made during the pass were never
            // counted as neighbours.
            tiles = tiles2;

            //stairs up
            Room exitRoom = rooms[rand.Next(rooms.Count)];
            int upx = rand.Next(exitRoom.rect.X, exitRoom.rect.X + exitRoom.rect.Width);
            int upy = rand.Next(exitRoom.rect.Y, exitRoom.rect.Y + exitRoom.rect.Height);
            map.exitPos = new Vector2(upx,upy);

            //boss
            if (mapLevel == 10)
            {
                map.exitPos = new Vector2(0, 0);
                map.monsters.Add(Monster.Boss.clone(upx, upy));
            }




            //scatter monsters
            foreach (Room room in rooms)
            {
                if (room != exitRoom)
                {
                    if (rand.Next(10) < 8)
                    {
                        int px = rand.Next(room.rect.X, room.rect.X + room.rect.Width);
                        int py = rand.Next(room.rect.Y, room.rect.Y + room.rect.Height);

                        // Next(10) > 2 gives a Slime 7 times in 10 and a Kobold 3 times in 10.
                        if(mapLevel == 1)
                        {
                            if (rand.Next(10) > 2)
                            {
                                map.monsters.Add(Monster.Slime.clone(px, py));
                            }
                            else
                            {
                                map.monsters.Add(Monster.Kobold.clone(px, py));
                            }                            
                        }
                        // The second roll is a fresh draw, so on level 2 the odds are Slime 30%,
                        // Kobold 70% × 50% = 35% and Goblin 35%. Levels 3 to 5 follow the same
                        // pattern: level 3 is 30/35/35, level 4 is 20/40/40 and level 5 is
                        // 10/45/45.
                        if (mapLevel == 2)
                        {
                            if (rand.Next(10) > 6)
                            {
                                map.monsters.Add(Monster.Slime.clone(px, py));
                            }
                            else if (rand.Next(10) > 4)
                            {
                                map.monsters.Add(Monster.Kobold.clone(px, py));
                            }
                            else
                            {
                                map.monsters.Add(Monster.Goblin.clone(px, py));
                            }
                        }
                        if (mapLevel == 3)
                        {
                            if (rand.Next(10) > 6)
                            {
                                map.monsters.Add(Monster.Slime.clone(px, py));
                            }
                            else if (rand.Next(10) > 4)
                            {
                                map.monsters.Add(Monster.Goblin.clone(px, py));
                            }
                            else
                            {
                                map.monsters.Add(Monster.Ogre.clone(px, py));
                            }
                        }
                        if (mapLevel == 4)
                        {
                            if (rand.Next(10) > 7)
                            {
                                map.monsters.Add(Monster.Slime.clone(px, py));
                            }
                            else if (rand.Next(10) > 4)
                            {
                                map.monsters.Add(Monster.Ogre.clone(px, py));
                            }
                            else
                            {
                                map.monsters.Add(Monster.Minotaur.clone(px, py));
                            }
                        }
                        if (mapLevel == 5)
                        {
                            if (rand.Next(10) > 8)
                            {
                                map.monsters.Add(Monster.Slime.clone(px, py));
                            }
                            else if (rand.Next(10) > 4)
                            {
                                map.monsters.Add(Monster.Minotaur.clone(px, py));
                            }
                            else
                            {
                                map.monsters.Add(Monster.Troll.clone(px, py));
                            }
                        }
                        // Levels 6 to 9 split evenly between two kinds.
                        if (mapLevel == 6)
                        {
                            if (rand.Next(10) > 4)
                            {
                                map.monsters.Add(Monster.Troll.clone(px, py));
                            }
                            else
                            {
                                map.monsters.Add(Monster.Cyclops.clone(px, py));
                            }                          
                        }
                        if (mapLevel == 7)
                        {
                            if (rand.Next(10) > 4)
                            {
                                map.monsters.Add(Monster.Cyclops.clone(px, py));
                            }
                            else
                            {
                                map.monsters.Add(Monster.Naga.clone(px, py));
                            }
                        }
                        if (mapLevel == 8)
                        {
                            if (rand.Next(10) > 4)
                            {
                                map.monsters.Add(Monster.Naga.clone(px, py));
                            }
                            else
                            {
                                map.monsters.Add(Monster.Giant.clone(px, py));
                            }
                        }
                        if (mapLevel == 9)
                        {
                            if (rand.Next(10) > 4)
                            {
                                map.monsters.Add(Monster.Giant.clone(px, py));
                            }
                            else
                            {
                                map.monsters.Add(Monster.Titan.clone(px, py));
                            }
                        }
                        // Only Titans appear, and only on a roll above 4, so each non-exit room
                        // has a 0.8 × 0.5 = 40% chance of one.
                        if (mapLevel == 10)
                        {
                            if (rand.Next(10) > 4)
                            {
                                map.monsters.Add(Monster.Titan.clone(px, py));
                            }                         
                        }


                    }
                }

            }


            //create final map
            for (int i = 0; i < mapW; i++)
            {
                for (int j = 0; j < mapH; j++)
                {
                    // The smoothed grid holds only 0, 1 and -1, so this switch sets every cell:
                    // NONE, DIRT or WALL.
                    switch (tiles[i, j])
                    {
                        case 0:
                            map.setFloor(i, j, FloorType.NONE);
                            break;
                        case 1:
                            map.setFloor(i, j, FloorType.DIRT);
                            break;
                        case -1:
                            map.setFloor(i, j, FloorType.WALL);
                            break;
                    }
                }
            }
            // The doors are written after the copy so they replace whatever floor the exit and
            // start cells received.
            map.setFloor((int)map.exitPos.X, (int)map.exitPos.Y, FloorType.DOOR);
            map.setFloor((int)map.startPos.X, (int)map.startPos.Y, FloorType.DOOR);

            return map;
        }





        /// <summary>
        /// Accepts x from 2 to 57 and y from 2 to 37. This two-cell margin keeps the ±1 reads of
        /// the corridor and room checks, and the walls that smoothing adds, inside the 1..58 by
        /// 1..38 range the smoothing loop covers.
        /// </summary>
        bool isValidPoint(int x, int y)
        {
            if (x > 1 && y > 1 && x < mapW - 2 && y < mapH - 2)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Picks uniformly among the empty 4-neighbours: k runs from 1 to their count, and the k-th
        /// open one is chosen in the order E, W, S, N. With only W and S open, k = 1 gives W and k
        /// = 2 gives S. With none open, Next(0) returns 0, so k is 1, nothing matches and NONE
        /// comes back.
        /// </summary>
        Direction getValidDirection(int x, int y)
        {
            int openDirectionNumber = rand.Next(getValidDirectionNbr(x, y)) + 1;

            if (tiles[x + 1, y] == 0)
            {
                openDirectionNumber--;
                if (openDirectionNumber == 0)
                {
                    return Direction.E;
                }

            }

            if (tiles[x - 1, y] == 0)
            {
                openDirectionNumber--;
                if (openDirectionNumber == 0)
                {
                    return Direction.W;
                }

            }

            if (tiles[x, y + 1] == 0)
            {
                openDirectionNumber--;
                if (openDirectionNumber == 0)
                {
                    return Direction.S;
                }

            }

            if (tiles[x, y - 1] == 0)
            {
                openDirectionNumber--;
                if (openDirectionNumber == 0)
                {
                    return Direction.N;
                }

            }
            Console.WriteLine("BAD DIRECTION");
            return Direction.NONE;
        }
        int getValidDirectionNbr(int x, int y)
        {
            int cpt = 0;

            if (tiles[x + 1, y] == 0)
            {
                cpt++;
            }

            if (tiles[x - 1, y] == 0)
            {
                cpt++;
            }

            if (tiles[x, y + 1] == 0)
            {
                cpt++;
            }

            if (tiles[x, y - 1] == 0)
            {
                cpt++;
            }

            return cpt;
        }
        /// <summary>
        /// Picks a random endpoint and a length from 3 to 9. An endpoint with no empty neighbour is
        /// dropped from validStarts.
        /// </summary>
        void tryTocreateCorridor()
        {

            if (validStarts.Count == 0)
            {
                return;
            }

            Point start = validStarts[rand.Next(validStarts.Count)];
            int lenght = rand.Next(3, 10);


            Direction direction = getValidDirection(start.X, start.Y);

            if (direction == Direction.NONE)
            {
                validStarts.Remove(start);
                return;
            }
            int dirx = direction == Direction.W ? -1 : direction == Direction.E ? 1 : 0;
            int diry = direction == Direction.S ? 1 : direction == Direction.N ? -1 : 0;


            //test lenght check if empty
            bool lengthIsValid = true;
            // Cells 1 to lenght along the direction must be in the valid region, empty, and
            // flanked by empty cells, so a corridor never runs alongside or into carved cells.
            for (int i = 0; i < lenght; i++)
            {
                Point checkPoint = new Point(start.X + (dirx * (i + 1)), start.Y + (diry * (i + 1)));

                if (!isValidPoint(checkPoint.X, checkPoint.Y))
                {
                    lengthIsValid = false;
                    break;
                }

                // s shifts the side checks across the direction of travel: x for a vertical
                // corridor, and 1 - s shifts y for a horizontal one.
                int s = (dirx == 0) ? 1 : 0;

                // Heading north from (30, 20), s is 1, so cell (30, 19) checks (31, 19) and (29,
                // 19).
                if (tiles[checkPoint.X + s, checkPoint.Y + 1 - s] != 0)
                {
                    lengthIsValid = false;
                    break;
                }


                if (tiles[checkPoint.X - s, checkPoint.Y - 1 + s] != 0)
                {
                    lengthIsValid = false;
                    break;
                }

                if (tiles[checkPoint.X, checkPoint.Y] != 0)
                {
                    lengthIsValid = false;
                    break;
                }
                
            }
            if (lengthIsValid)
            {
                //make corridor on the map
                for (int i = 0; i < lenght; i++)
                {
                    // Cells 0 to lenght-1 are carved, so the start becomes corridor. The far end
                    // was checked empty above; it stays 0 and becomes a new endpoint.
                    tiles[start.X + (dirx * i), start.Y + (diry * i)] = 2;
                }
                validStarts.Add(new Point(start.X + dirx * lenght, start.Y + diry * lenght));
            }
        }
        
        /// <summary>
        /// Attaches a room two cells beyond an endpoint. The endpoint is marked 3, the next cell
        /// becomes the doorstep (4), and the one after is the room centre. The endpoint keeps mark
        /// 3 even when the room fails; only the doorstep is reset. Rooms never join validStarts, so
        /// corridors do not grow out of rooms.
        /// </summary>
        void tryTocreateRoom()
        {
            if (validStarts.Count == 0)
            {
                return;
            }

            Point start = validStarts[rand.Next(validStarts.Count)];

            Direction direction = getValidDirection(start.X, start.Y);
            if (direction == Direction.NONE)
            {
                return;
            }
            int dirx = direction == Direction.W ? -1 : direction == Direction.E ? 1 : 0;
            int diry = direction == Direction.S ? 1 : direction == Direction.N ? -1 : 0;


            tiles[start.X, start.Y] = 3;

            //potential doorstep
            
            Point doorStep = new Point(start.X + dirx, start.Y + diry);

            if (!isValidPoint(doorStep.X, doorStep.Y))
            {
                return;
            }

            tiles[doorStep.X, doorStep.Y] = 4;

            //one away from doorstep

            Point center = new Point(doorStep.X + dirx, doorStep.Y + diry);

            int cx = center.X;
            int cy = center.Y;

            // A side extends only if the cell next to the centre is empty. The doorstep side never
            // is, so the room's edge touches the doorstep.
            bool xpvalid = tiles[cx + 1, cy] == 0;
            bool xmvalid = tiles[cx - 1, cy] == 0;
            bool ypvalid = tiles[cx, cy + 1] == 0;
            bool ymvalid = tiles[cx, cy - 1] == 0;

            int xp = xpvalid ? rand.Next(2, 5): 0; //max rand
            int xm = xmvalid ? rand.Next(2, 5) : 0; //max rand
            int yp = ypvalid ? rand.Next(2, 5): 0; //max rand
            int ym = ymvalid ? rand.Next(2, 5) : 0; //max rand



            // Each open side extends 2 to 4 cells. Example: centre (20, 10) entered heading east,
            // with xm 0, xp 3, ym 2 and yp 4, gives origin (20, 8), width 4 and height 7.
            int roomOriginx = center.X - xm;
            int roomOriginy = center.Y - ym;

            int roomWidth = xm + xp + 1;
            int roomHeight = ym + yp + 1;

            if (isRoomValid(roomOriginx, roomOriginy, roomWidth, roomHeight, doorStep))
            {
                for (int ix = roomOriginx; ix < roomOriginx+roomWidth; ix++)
                {
                    for (int iy = roomOriginy; iy < roomOriginy + roomHeight; iy++)
                    {
                        tiles[ix, iy] = 5;
                    }

                }

                rooms.Add(new Room(roomOriginx,roomOriginy,roomWidth,roomHeight));
                validStarts.Remove(start);
                return;
            }
            Console.WriteLine("invalid room");
            tiles[doorStep.X, doorStep.Y] = 0;


        }
        /// <summary>
        /// The room widened by one cell on every side must be in the valid region and empty, except
        /// for the doorstep. That leaves a one-cell gap around the room, which smoothing turns into
        /// wall.
        /// </summary>
        bool isRoomValid(int x, int y, int w, int h, Point doorstep)
        {

            //add one to every position to check surrounding
            x = x - 1;
            y = y - 1;

            w = w + 2;
            h = h + 2;

            for (int i = x; i < x + w; i++)
            {
                for (int j = y; j < y + h; j++)
                {
                    //not en check for doorstep
                    //room cant ovelap with doorstep
                    if (doorstep.X != i || doorstep.Y != j)
                    {
                        if (!isValidPoint(i, j))
                        {
                            return false;
                        }

                        if (tiles[i, j] != 0)
                        {
                            return false;
                        }

                    }
                }

            }

            return true;
        }
    }





    /// <summary>
    /// Rectangle of a room's floor cells in grid coordinates. generateMap uses it to pick the exit
    /// cell and monster spawns.
    /// </summary>
    class Room
    {
        public Rectangle rect;
        public Point door;
        public Direction doorDir;

        public Room(int x, int y, int w, int h)
        {
            rect = new Rectangle(x, y, w, h);
        }
        public void setDoor(int x, int y)
        {
            door = new Point(x, y);
        }
    }
}
