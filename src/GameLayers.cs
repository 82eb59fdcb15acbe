// Values are engine layer numbers.
public enum GameLayers
{
    EnemyBullet = 12
}
