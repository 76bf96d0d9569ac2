using UnityEngine;

public class ParticleSurfaceCollision : MonoBehaviour
{

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

    /// <summary>
    /// Unity calls this when particles hit this object; the argument is the GameObject of the
    /// particle system.
    /// </summary>
    public void OnParticleCollision(GameObject particle)
    {
    }
}
