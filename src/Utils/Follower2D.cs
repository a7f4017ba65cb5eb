/*
 * Moves this object toward a shared target vector with a damped spring. Its velocity decays, tends
 * toward the target's velocity, and gets a pull along the offset that grows every frame. Setup
 * stores the three rates and resets pos. Follow sets the target and a leash. When the follower
 * gets within distMin it disables itself and fires onTargetReached.
 */
using UnityEngine;

namespace Utils
{
    public class Follower2D : Monob
    {

        public System.Action onTargetReached;
        float followSpring;
        float damp;
        float match;
        float inc;
        /// <summary>
        /// pos is created by Init, so Setup must run before Update.
        /// </summary>
        VectorRef pos;
        VectorRef target;
        float distMin;
        float distMax;

        public override void Init()
        {
            pos = new VectorRef(Vector2.zero);
        }

        public void Setup(float damp, float match, float inc)
        {
            this.damp = damp;
            this.match = match;
            this.inc = inc;
            Init();
        }

        public void Follow(VectorRef target, float distMin)
        {
            this.target = target;
            this.distMin = distMin;
            // The starting distance becomes the leash: the follower is never left farther away
            // than this, and the leash shrinks whenever it gets closer.
            distMax = (target.value - transform.position).magnitude;
            // A new target restarts a follower stopped on the last one, with a fresh spring.
            followSpring = 0;
            this.enabled = true;
        }

        // Update is called once per frame
        void Update()
        {
            // With no target, pos only records this object's position, which also updates
            // pos.speed.
            if (target == null)
                pos.value = transform.position;
            else
            {
                var diff = target.value - transform.position;
                var dist = diff.magnitude;
                // When the target has pulled beyond the leash, the follower jumps by the surplus
                // to sit exactly distMax away; with a leash of 5 and a distance of 7 it moves 2
                // units.
                if (dist > distMax)
                {
                    diff.Normalize();
                    transform.Translate(diff * (dist - distMax));
                    diff *= distMax;
                    dist = distMax;
                }
                else
                    distMax = dist;
                if (dist > distMin)
                {
                    // factor number of computations between frames
                    var mult = GameMgr.deltaTime / Time.fixedDeltaTime;

                    pos.speed += -pos.speed * damp * mult;
                    pos.speed += (target.speed - pos.speed) * match * mult;
                    followSpring += inc * mult;
                    transform.Translate((pos.speed + (followSpring * diff)) * GameMgr.deltaTime);
                }
                else
                {
                    this.enabled = false;
                    // The callback is invoked without a null check, so it must be assigned before
                    // the target is reached.
                    onTargetReached();
                }
            }
        }
    }



}
