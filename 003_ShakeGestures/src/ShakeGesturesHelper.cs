using System;
using Microsoft.Devices.Sensors;

namespace ShakeGestures
{
    /// <summary>
    /// Detects shakes from the accelerometer's readings. A move along an axis is a swing of the
    /// acceleration along it; enough moves along one axis, each within a second of the last, make a
    /// shake, reported once however long it goes on.
    /// </summary>
    public class ShakeGesturesHelper
    {
        /// <summary>
        /// A first move must pass this many g either way, more than gravity alone or a slow turn gives.
        /// Each further move must swing twice as far against the last one.
        /// </summary>
        private const double MoveThreshold = 1.5;

        private static readonly TimeSpan MaximumTimeBetweenMoves = TimeSpan.FromSeconds(1);
        private static ShakeGesturesHelper _instance;

        private readonly Accelerometer _accelerometer = new Accelerometer();
        private readonly double?[] _lastMove = new double?[3];
        private readonly DateTimeOffset[] _lastMoveTime = new DateTimeOffset[3];
        private readonly int[] _moves = new int[3];
        private bool _active;

        private ShakeGesturesHelper()
        {
            _accelerometer.CurrentValueChanged += AccelerometerOnCurrentValueChanged;
        }

        public static ShakeGesturesHelper Instance
        {
            get { return _instance ?? (_instance = new ShakeGesturesHelper()); }
        }

        public event EventHandler<ShakeGestureEventArgs> ShakeGesture;

        public int MinimumRequiredMovesForShake { get; set; }

        /// <summary>
        /// Listens to the accelerometer while true. Off until a caller sets it.
        /// </summary>
        public bool Active
        {
            get { return _active; }
            set
            {
                if (value == _active) return;
                _active = value;
                if (value)
                {
                    ResetMoves();
                    _accelerometer.Start();
                }
                else
                {
                    _accelerometer.Stop();
                }
            }
        }

        private void AccelerometerOnCurrentValueChanged(object sender,
                                                        SensorReadingEventArgs<AccelerometerReading> e)
        {
            var acceleration = e.SensorReading.Acceleration;
            var values = new double[] { acceleration.X, acceleration.Y, acceleration.Z };
            for (var axis = 0; axis < values.Length; axis++)
            {
                if (!CountMove(axis, values[axis], e.SensorReading.Timestamp)) continue;
                if (_moves[axis] != MinimumRequiredMovesForShake) continue;
                var handler = ShakeGesture;
                if (handler != null) handler(this, new ShakeGestureEventArgs((ShakeType) axis));
                return;
            }
        }

        /// <summary>
        /// Counts the reading as a move along the axis when it swings far enough; moves more than a
        /// second apart start the count over.
        /// </summary>
        private bool CountMove(int axis, double value, DateTimeOffset time)
        {
            if (_moves[axis] > 0 && time - _lastMoveTime[axis] > MaximumTimeBetweenMoves)
            {
                _moves[axis] = 0;
                _lastMove[axis] = null;
            }
            var last = _lastMove[axis];
            var isMove = last == null
                             ? Math.Abs(value) > MoveThreshold
                             : Math.Abs(value - last.Value) > 2 * MoveThreshold;
            if (!isMove) return false;
            _lastMove[axis] = value;
            _lastMoveTime[axis] = time;
            _moves[axis]++;
            return true;
        }

        private void ResetMoves()
        {
            for (var axis = 0; axis < _moves.Length; axis++)
            {
                _moves[axis] = 0;
                _lastMove[axis] = null;
            }
        }
    }
}
