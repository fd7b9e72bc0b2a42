/// <summary>
/// Integer ids for unit kinds and for unit type, stored on mbvStUnit and BasePoint.
/// </summary>
public class UnitKinds
{
    public const int TANK_1 = 1; // the player's vehicle
    public const int TURRET_1 = 2;
    public const int HELI_1 = 3;
    public const int DRONE_1 = 4;
    public const int TRAP_1 = 5;
}

public class UnitTypes
{
    public const int LAND_MOBILE = 1;
}
