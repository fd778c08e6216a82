namespace PyroManic
{
    /// <summary>
    /// The stages a wave goes through.
    /// </summary>
    enum WaveState
    {
        Fresh,
        Starting,
        Active,
        Ending,
        Finished,
        Idle,
    }

    /// <summary>
    /// How a wave ended.
    /// </summary>
    enum WaveEndState
    {
        Success,
        Failed,
    }
}
