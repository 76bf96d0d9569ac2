/*
 * Returns a pooled mage ball to the "MageBall" cache when its lifetime runs out or when ReleaseMe
 * is called directly, and on a hit leaves a ground effect at the contact point. A collision
 * freezes and hides the ball, and ReleaseMe undoes those changes so the pooled ball is ready for
 * its next throw.
 */
using UnityEngine;

public class MageBallController : MonoBehaviour 
{
    private ObjectCache cashe;

    public ParticleSystem groundparticle;
    public ParticleSystem DisplayParticle;

    void Awake()
    {
        cashe = ObjectManager.Instance.FindCashe("MageBall");
    }
    public void SetLifeTime(float time)
    {
        Invoke("ReleaseMe", time);
    }

    public void ReleaseMe()
    {
        rigidbody.isKinematic = false;
        collider.enabled = true;

        DisplayParticle.gameObject.SetActive(true);

        // Cancels a pending timed release so that a direct call does not release the ball a second
        // time.
        CancelInvoke("ReleaseMe");
        cashe.ReleaseElement(gameObject, false);
        groundparticle.transform.parent = transform;


    }

 


    public void OnCollisionEnter(Collision other)
    {
        rigidbody.isKinematic = true;
        collider.enabled = false;
        DisplayParticle.gameObject.SetActive(false);
        // Detached so the ground effect stays where the ball hit. It is reattached on release so
        // it goes back with the pooled ball.
        groundparticle.transform.parent = null;
        groundparticle.transform.position = other.contacts[0].point;
        groundparticle.transform.rotation = PlayerMove.Instance.transform.rotation*
                Quaternion.AngleAxis(90.0f,PlayerMove.Instance.transform.right);
        groundparticle.Play();


    }
}
