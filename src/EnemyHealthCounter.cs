/// <summary>
/// Concrete HealthCounter for enemies, with no behaviour of its own.
/// </summary>
public class EnemyHealthCounter : HealthCounter {
}
