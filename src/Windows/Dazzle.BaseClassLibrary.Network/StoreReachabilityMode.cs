namespace Dazzle.BaseClassLibrary.Network
{
    /// <summary>
    /// How a store is reached: directly or through the gateway.
    /// </summary>
    public enum StoreReachabilityMode
    {
        /// <summary>
        /// Direct is 0, so an unset field means Direct; Gateway is 1.
        /// </summary>
        Direct,
        Gateway
    }
}
