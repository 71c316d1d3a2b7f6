namespace SpaceBattle
{
    /// <summary>
    /// How a shot flies and hits: world units a second, and the damage it deals.
    /// </summary>
    public class ProjectileSettings
    {
        public float Speed;
        public float Damage;
    }
}
