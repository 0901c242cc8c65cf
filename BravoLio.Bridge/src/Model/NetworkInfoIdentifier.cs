namespace BravoLio.Bridge.Model
{
    /// <summary>
    /// The server entries a build knows.
    /// </summary>
    public enum NetworkInfoIdentifier
    {
        PrimaryFTP,
        SecondaryFTP,
        StagingHttp,
        ProductionHttp,
        OtherNetwork
    }
}
