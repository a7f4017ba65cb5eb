using UnityEngine;

namespace Utils
{
    /// <summary>
    /// To follow a Vector3, you must get its reference (the Vector3 object itself, not its value).
    /// This is the safe way (we cannot follow a value).
    /// As we use a reference, we need to use properties. This class is the property holder of a Vector3
    /// and exposes speed (obtained by the difference between the current value and the previous one) in real time.
    /// </summary>
    public class VectorRef
    {

        public Vector3 speed;
        Vector3 _value;
        public bool useDeltaTime = true;
        public VectorRef(Vector3 initialValue)
        {
            _value = initialValue;
        }

        public Vector3 value
        {
            get
            {
                return _value;
            }

            set
            {
                // Speed is the change since the last set, divided by the frame time into units per
                // second when enabled and the frame time is positive.
                speed = value - _value;
                if (useDeltaTime && Time.deltaTime > 0)
                    speed /= Time.deltaTime;
                _value = value;
            }
        }

        public override string ToString()
        {
            return "{value: " + _value + ", speed: " + speed + "}";
        }
    }
}
