/// <summary>
/// Contract for objects that perform a special ability on request.
/// </summary>
public interface Speciable
{
    void doSpecialAbility();
}
