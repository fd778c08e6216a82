namespace PyroManic
{
    /// <summary>
    /// What a falling projectile is. The order matters: Projectile's texture list follows it,
    /// the first four are the colours, and 6 to 10 are the special collectibles.
    /// </summary>
    enum ProjectileType
    {
        Red,
        Green,
        Blue,
        Yellow,
        Black,
        Meteor,
        Bomb,
        ColourChange,
        GiggaBeam,
        Time,
        Token,
        Multiply,
        SmallToken,
    }
}
