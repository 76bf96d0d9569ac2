/*
 * Plays a growing, brightening blast on this object's mesh. The mesh starts at zero scale. Over
 * ExplosionTime its scale rises from 0.25 to ExplosionScale while the material's red and green
 * channel factors rise from 0.1 to MaxChanelFactor. Blue stays at 0. The mesh stays at full size
 * after the coroutine ends, until Stop shrinks it back to zero.
 */
using UnityEngine;
using System.Collections;

public class ExplosionController : MonoBehaviour {

    public bool Debug_Explode;
    Material _material;

    public float ExplosionTime = 2.0f;

    public float ExplosionScale = 2.0f;
    public float MaxChanelFactor = 3.0f;


    void Awake()
    {
        // Reading renderer.material gives this renderer its own material instance, so the channel
        // changes affect only this object.
        _material = renderer.material;
        transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
    }
	
	// Update is called once per frame
	void Update () {
        if (Debug_Explode)
        {
            Explode();
            Debug_Explode = false;
        }
	
	}

    public void Explode()
    {
        // Stopping first means a second Explode restarts the growth from the start instead of
        // running two loops at once.
        StopCoroutine("Explosion");
        StartCoroutine("Explosion");
    }
    IEnumerator Explosion()
    {
        float timer = ExplosionTime;
        float r = 0.0f;
        float g = 0.0f;
        float b = 0.0f;

        float scale = 0.0f;
        while (timer > 0.0f)
        {
            timer -= Time.deltaTime;
            // With ExplosionTime 2, after 0.5 s the ratio is 0.25 and the scale is Lerp(0.25, 2,
            // 0.25) = 0.6875; Lerp clamps the final overshooting frame to full size.
            float ratio = 1.0f - timer / ExplosionTime;
            r = Mathf.Lerp(0.1f, MaxChanelFactor, ratio);
            g = Mathf.Lerp(0.1f, MaxChanelFactor, ratio);
            scale = Mathf.Lerp(0.25f, ExplosionScale, ratio);
            transform.localScale = new Vector3(scale, scale, scale);
            _material.SetVector("_ChannelFactor", new Vector4(r, g, b, 0));

            yield return 0;
        }
    }

    public void Play()
    {
        Explode();
    }
    public void Stop()
    {
        transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
    }
}
