/*
 * Four compass headings, plus NONE for no direction.
 */
namespace LD45.LD45
{
    enum Direction
    {
        N, S, E, W, NONE
    }
}
