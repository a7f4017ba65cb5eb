using UnityEngine;

namespace Utils
{
    /// <summary>
    /// Destroys its object once the object's particle system has finished.
    /// </summary>
    public class ParticleAutoDestroy : MonoBehaviour
    {
        void Update()
        {
            if (!GetComponent<ParticleSystem>().IsAlive())
                Destroy(gameObject);
        }
    }
}
