/*
 * Item kinds: plain items, four equipment slots and a drinkable.
 */
namespace LD45.LD45
{
    public enum ItemType
    {
        Normal, Equipable_head, Equipable_body, Equipable_legs, Equipable_hand, usable_drink
    }
}
