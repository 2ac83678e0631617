/*
 * Extension methods that switch a GameObject and its whole hierarchy on or off, optionally playing
 * or stopping their particle systems, and set one layer on every object in it. Each gathers
 * transforms with includeInactive true, so inactive children and the root itself are reached.
 */
using UnityEngine;

public static class GameObjectExtensions
{
    public static void ActivateRecursively( this GameObject go )
    {
        ActivateRecursively(go, false);
    }

    public static void ActivateRecursively( this GameObject go, bool playParticleSystems )
    {
        Transform[] transforms = go.GetComponentsInChildren<Transform>(true);

        foreach (Transform t in transforms)
        {
            // The legacy active property affects only this one object, which is why every
            // transform in the list is visited.
            t.gameObject.active = true;
            if (playParticleSystems)
            {
                // Particle systems are played right after their own object is switched on, one
                // object at a time.
                ParticleSystem[] particleSystems = t.GetComponents<ParticleSystem>();
                foreach (ParticleSystem ps in particleSystems)
                {
                    ps.Play();
                }
            }
        }
    }

    public static void DeactivateRecursively( this GameObject go )
    {
        DeactivateRecursively(go, false);
    }

    public static void DeactivateRecursively( this GameObject go, bool stopParticleSystems )
    {
        Transform[] transforms = go.GetComponentsInChildren<Transform>(true);

        foreach (Transform t in transforms)
        {
            if (stopParticleSystems)
            {
                ParticleSystem[] particleSystems = t.GetComponents<ParticleSystem>();
                foreach (ParticleSystem ps in particleSystems)
                {
                    // Clear also removes particles already emitted, not just further emission.
                    ps.Stop();
                    ps.Clear();
                }
            }

            t.gameObject.active = false;
        }
    }

    public static void ActivateAndSetLayerRecursively( this GameObject go, int layer )
    {
        go.ActivateRecursively();
        go.SetLayerRecursively(layer);
    }

    public static void ActivateAndSetLayerRecursively( this GameObject go, int layer, bool playParticleSystems )
    {
        go.ActivateRecursively(playParticleSystems);
        go.SetLayerRecursively(layer);
    }

    public static void SetLayerRecursively( this GameObject go, int layer )
    {
        Transform[] transforms = go.GetComponentsInChildren<Transform>(true);

        foreach (Transform t in transforms)
        {
            t.gameObject.layer = layer;
        }
    }
}
