/*
 * Enumerates outcomes of a GACS discovery step, numbered from zero in declaration order; zero is
 * GacsDiscoveryError.
 */
namespace AccountConfigLib
{
    public enum GacsDiscoveryStatus
    {
        GacsDiscoveryError = 0,
        GacsDiscoveryFileNotFound,
        GacsSignatureNotFound,
        GacsDiscoveryInfoNotFound,
        GacsDiscoveryJsonInvalid,
        GacsDiscoveryJsonNotSigned,
        GacsEndpointNotFound,
        GacsEndpointsFound
    };
}
