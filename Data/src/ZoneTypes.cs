namespace Data
{
    /// <summary>
    /// The ten foot zones; the values are the zone numbers 1..10 held in the zone buffers.
    /// </summary>
    public enum ZoneTypes
    {
        T1 = 1,
        T2_5 = 2,
        M1 = 3,
        M2 = 4,
        M3 = 5,
        M4 = 6,
        M5 = 7,
        MF = 8,
        MH = 9,
        LH = 10
    }
}
