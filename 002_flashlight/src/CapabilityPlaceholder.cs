using Microsoft.Devices;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Devices.Sensors;
using Microsoft.Xna.Framework;

namespace flashlight
{
    // This class is not actually used, but it declares dependent DLLs, to let the compiler include them in the XAP.
    public class CapabilityPlaceholder
    {
        /// <summary>
        /// These fields only reference the types so their assemblies are packaged. They are never
        /// assigned, so calling unusedMethod would throw NullReferenceException.
        /// </summary>
        private Microphone unusedMic;
        private Camera unusedCamera;
        private PhotoCamera unusedPhotoCamera;

        // Not actually called.
        private string unusedMethod()
        {
            return unusedMic.ToString() + unusedCamera.ToString() + unusedPhotoCamera.ToString();
        }
    }
}
