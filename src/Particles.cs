/*
 * Loads the confetti particle prefab from Resources on first read and caches it; if the load
 * returns null, later reads try again.
 */
using UnityEngine;

public static class Particles
{
    private static ParticleSystem _confetti;
    public static ParticleSystem Confetti
    {
        get
        {
            if (_confetti == null)
            {
                _confetti = Resources.Load<ParticleSystem>(
                    "Prefabs/Particles/Confetti");
            }

            return _confetti;
        }
    }
}
