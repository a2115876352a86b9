/*
 * Finds the named shader once at start and assigns it to the renderer material of every child
 * particle system, printing each object's name.
 */
using UnityEngine;

public class ParticlesPatch : MonoBehaviour 
{
    #region [Private fields]
    private ParticleSystem[] _particles;
    #endregion

    void Start()
    {
        Shader shader = Shader.Find("Particles/Additive (Soft)");
        _particles = GetComponentsInChildren<ParticleSystem>();

        if (_particles != null)
        {
            foreach (ParticleSystem particle in _particles)
            {
                MonoBehaviour.print(particle.gameObject.name);
                // Reading material gives each renderer its own instance, so shared materials are
                // left unchanged.
                particle.GetComponent<Renderer>().material.shader = shader;
            }
        }
    }
}
