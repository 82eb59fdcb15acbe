// Values are unit ids.
public enum UnitType
{
    Private = 0,
    Sniper = 1,
    Commando = 2,
    Easter_Bunny = 3
}
