/// <summary>
/// Contract with a single jumpUp flag, passed true or false.
/// </summary>
public interface Jumpable
{
    void jumpUp(bool on);
}
