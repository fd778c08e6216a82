namespace PyroManic
{
    /// <summary>
    /// What the player fires: a coloured shot, the flame, or the GiggaBeam.
    /// </summary>
    enum PlayerProjectileType
    {
        Shot,
        Flame,
        GiggaBeam,
    }
}
