/*
 * Building kinds for city tiles; NUM_BUILDING_TYPES counts the eight real kinds, and None follows.
 */
namespace garvoVo.Logic.BVB.Model
{
    public enum BuildingType
    {
        Warehouse = 0,
        CarpentersWorkshop,
        Church,
        Market,
        BoardingHouse,
        Bank,
        CityHall,
        Watchtower,
        NUM_BUILDING_TYPES,
        None
    }
}
