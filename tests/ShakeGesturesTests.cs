/*
 * Feeds timed accelerometer readings to the shared ShakeGesturesHelper instance and records each
 * shake it reports. Each test gets a new class instance: its constructor subscribes to the helper
 * and activates it, and its Dispose undoes both, because every test uses the same helper object.
 */
using System;
using System.Collections.Generic;
using Microsoft.Devices.Sensors;
using Microsoft.Xna.Framework;
using ShakeGestures;
using Xunit;

namespace Tests
{
    public sealed class ShakeGesturesTests : IDisposable
    {
        private readonly List<ShakeType> _shakes = new List<ShakeType>();
        private DateTimeOffset _time = DateTimeOffset.UnixEpoch;

        public ShakeGesturesTests()
        {
            // With four required moves, Swing(4) is the smallest run that should count as a shake.
            ShakeGesturesHelper.Instance.MinimumRequiredMovesForShake = 4;
            ShakeGesturesHelper.Instance.ShakeGesture += OnShake;
            ShakeGesturesHelper.Instance.Active = true;
        }

        public void Dispose()
        {
            ShakeGesturesHelper.Instance.ShakeGesture -= OnShake;
            ShakeGesturesHelper.Instance.Active = false;
        }

        private void OnShake(object sender, ShakeGestureEventArgs e)
        {
            _shakes.Add(e.ShakeType);
        }

        /// <summary>Swings of 2 g either way along y, lying on the back (gravity along z).</summary>
        private void Swing(int count, double secondsApart = 0.05)
        {
            for (var i = 0; i < count; i++) Read(new Vector3(0, i % 2 == 0 ? 2 : -2, -1), secondsApart);
        }

        private void Read(Vector3 acceleration, double secondsLater)
        {
            // Timestamps come from this clock, not from real time, so the seconds between readings
            // are exact.
            _time += TimeSpan.FromSeconds(secondsLater);
            Accelerometer.Report(new AccelerometerReading { Acceleration = acceleration, Timestamp = _time });
        }

        [Fact]
        public void EnoughSwingsAlongOneAxisGiveOneShakeOfThatAxisAndAPauseStartsTheCountOver()
        {
            // Twelve swings, well past four, still give a single shake; after a 1.1 s gap, four
            // more swings give a second one.
            Swing(12);
            Assert.Equal(new[] { ShakeType.Y }, _shakes);
            _time += TimeSpan.FromSeconds(1.1);
            Swing(4);
            Assert.Equal(new[] { ShakeType.Y, ShakeType.Y }, _shakes);
        }

        [Fact]
        public void TooFewSwingsGiveNone()
        {
            Swing(3);
            Assert.Empty(_shakes);
        }

        [Fact]
        public void GravityAndASlowTurnGiveNone()
        {
            // About 63 readings tilt gravity, of magnitude 1, from -z to +z over roughly 3 s.
            for (var angle = 0.0; angle <= Math.PI; angle += 0.05)
                Read(new Vector3((float)Math.Sin(angle), 0, (float)-Math.Cos(angle)), 0.05);
            Assert.Empty(_shakes);
        }

        [Fact]
        public void SwingsASecondApartGiveNone()
        {
            // Eight swings 1.1 s apart: each gap is as long as the pause that restarts the count
            // in the first test.
            Swing(8, 1.1);
            Assert.Empty(_shakes);
        }

        [Fact]
        public void NothingIsSeenWhileInactive()
        {
            ShakeGesturesHelper.Instance.Active = false;
            Swing(8);
            Assert.Empty(_shakes);
        }
    }
}
