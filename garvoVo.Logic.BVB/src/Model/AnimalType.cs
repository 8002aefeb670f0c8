/*
 * Animal kinds; NUM_ANIMAL_TYPES counts the four real kinds, and None follows it.
 */
namespace garvoVo.Logic.BVB.Model
{
    public enum AnimalType
    {
        Pig = 0,
        Cow,
        Sheep,
        Chicken,
        NUM_ANIMAL_TYPES,
        None
    }
}
