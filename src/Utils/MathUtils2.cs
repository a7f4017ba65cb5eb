/*
 * Small numeric helpers: a three-way sign, and a serializable range whose value stays clamped
 * between min and max and can be read or set as a ratio from 0 to 1.
 */
using System;
using UnityEngine;

namespace Utils
{
    public class MathUtils2
    {
        public static float Sign(float value)
        {
            if (value > 0)
                return 1;
            else if (value < 0)
                return -1;
            else
                return 0;
        }
    }

    [Serializable]
    public class MinMax
    {
        public float min;
        public float max;

        float _value = 0;
        public MinMax(float min=0, float max=1)
        {
            this.min = min;
            this.max = max;
            _value = min;
        }
        /// <summary>
        /// No clamping here: a ratio of 1.5 on the range 0..10 gives 15.
        /// </summary>
        public float Lerp(float ratio) {
            return min + (max - min) * ratio;
        }

        public float value {
            get {
                return _value;
            }
            set
            {
                // An equal value returns early. Any other value is stored and then clamped, so 12
                // on the range 0..10 becomes 10.
                if (_value.Equals(value))
                    return;
                _value = value;
                if (_value > max)
                    _value = max;
                else if (_value < min)
                    _value = min;
            }
        }
        public float ratio {
            get {
                // On the range 2..6, a value of 5 gives 0.75.
                return (_value - min) / (max - min);
            }
            set
            {
                // Goes through value, so the result is clamped: 1.5 on the range 0..10 stores 10.
                this.value = min + (max - min) * value;
            }
        }
    }
}
