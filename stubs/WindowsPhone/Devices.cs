// Stand-in of the phone's devices (Microsoft.Devices, Microsoft.Devices.Sensors, Microsoft.Xna.Framework):
// a camera with its LED, the camera key, a compass and an accelerometer. The stand-in phone program
// reports their readings and key presses.
using System;
using System.Collections.Generic;
using System.Windows.Threading;

namespace Microsoft.Devices
{
    public enum CameraType { Primary, FrontFacing }

    public abstract class Camera
    {
        /// <summary>The phone has a primary camera, with an LED.</summary>
        public static bool IsCameraTypeSupported(CameraType type)
        {
            // Answers from a fixed rule, true for the primary camera only, unlike the phone, which
            // reports on the device's own hardware.
            return type == CameraType.Primary;
        }
    }

    /// <summary>
    /// An empty class in this stub; the phone's PhotoCamera has capture, flash and resolution
    /// members.
    /// </summary>
    public sealed class PhotoCamera : Camera
    {
    }

    public sealed class VideoCamera : Camera
    {
        /// <summary>How long the camera takes to start.</summary>
        internal static readonly TimeSpan StartTime = TimeSpan.FromSeconds(0.5);

        /// <summary>The phone's one LED.</summary>
        internal static bool LedLit;

        public event EventHandler Initialized;
        public bool LampEnabled { get; set; }

        public void StartRecording()
        {
            if (LampEnabled) LedLit = true;
        }

        public void StopRecording()
        {
            LedLit = false;
        }

        internal void Start()
        {
            var starting = new DispatcherTimer { Interval = StartTime };
            starting.Tick += (sender, e) =>
            {
                starting.Stop();
                if (Initialized != null) Initialized(this, EventArgs.Empty);
            };
            starting.Start();
        }
    }

    public class VideoCameraVisualizer
    {
        /// <summary>Starts the camera; it is initialized a moment later.</summary>
        public void SetSource(VideoCamera camera)
        {
            camera.Start();
        }
    }

    public static class CameraButtons
    {
        public static event EventHandler ShutterKeyPressed;

        internal static void PressShutter()
        {
            if (ShutterKeyPressed != null) ShutterKeyPressed(null, EventArgs.Empty);
        }
    }
}

namespace Microsoft.Devices.Sensors
{
    public class SensorReadingEventArgs<T> : EventArgs
    {
        public T SensorReading { get; internal set; }
    }

    public abstract class SensorBase<TSensorReading>
    {
        private static readonly List<SensorBase<TSensorReading>> Started = new List<SensorBase<TSensorReading>>();

        public TimeSpan TimeBetweenUpdates { get; set; }
        public event EventHandler<SensorReadingEventArgs<TSensorReading>> CurrentValueChanged;

        public void Start()
        {
            if (!Started.Contains(this)) Started.Add(this);
        }

        public void Stop()
        {
            Started.Remove(this);
        }

        /// <summary>The device reports a reading to each started sensor.</summary>
        internal static void Report(TSensorReading reading)
        {
            foreach (var sensor in Started.ToArray())
                if (sensor.CurrentValueChanged != null)
                    sensor.CurrentValueChanged(sensor, new SensorReadingEventArgs<TSensorReading> { SensorReading = reading });
        }
    }

    public struct CompassReading
    {
        public double TrueHeading { get; internal set; }
    }

    public sealed class Compass : SensorBase<CompassReading>
    {
        /// <summary>
        /// Always true in this stub, whereas on the phone it is false on a device without a
        /// compass.
        /// </summary>
        public static bool IsSupported { get { return true; } }
    }

    public struct AccelerometerReading
    {
        /// <summary>In g, gravity included.</summary>
        public Microsoft.Xna.Framework.Vector3 Acceleration { get; internal set; }
        public DateTimeOffset Timestamp { get; internal set; }
    }

    public sealed class Accelerometer : SensorBase<AccelerometerReading>
    {
    }
}

namespace Microsoft.Xna.Framework
{
    public struct Vector3
    {
        public float X;
        public float Y;
        public float Z;

        public Vector3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }
    }
}

namespace Microsoft.Xna.Framework.Audio
{
    public sealed class Microphone
    {
    }
}
