using System;

namespace ShakeGestures
{
    public class ShakeGestureEventArgs : EventArgs
    {
        public ShakeGestureEventArgs(ShakeType shakeType)
        {
            ShakeType = shakeType;
        }

        /// <summary>
        /// The axis along which the phone was shaken.
        /// </summary>
        public ShakeType ShakeType { get; private set; }
    }
}
