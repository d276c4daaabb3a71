using Microsoft.Devices.Sensors;

namespace ShakeGestures
{
    /// <summary>
    /// Members take implicit values 0, 1 and 2, so default(ShakeType) equals X.
    /// </summary>
    public enum ShakeType
    {
        X,
        Y,
        Z
    }
}
