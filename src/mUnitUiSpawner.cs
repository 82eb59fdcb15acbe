/// <summary>
/// Inherits all of its behaviour from UnitUiSpawner and adds no members.
/// </summary>
public class mUnitUiSpawner : UnitUiSpawner {
}
