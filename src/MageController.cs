/*
 * A mage enemy that, once Throw has been called, throws a ball from the "MageBall" cache about
 * once a second. It only throws while the player's spline position is within 35 units and nearly
 * in line with it, and being hit or released stops the throwing.
 */
using UnityEngine;

public class MageController : EnemyBaseController
{

    public ObjectCache Cache;
    public Transform BallThrowPoint;

    protected override void Awake()
    {
        base.Awake();
        Cache = ObjectManager.Instance.FindCashe("MageBall");
    }

    protected override void Update()
    {
        base.Update();
    }

    public override void OnRelease()
    {
        base.OnRelease();
        CancelInvoke("Throw");
    }

    public override void OnSpawn()
    {
        base.OnSpawn();
    }

    public override void OnHit()
    {
        base.OnHit();

        CancelInvoke("Throw");
    }

    public void Throw()
    {

        // Calculation of time through zero level
       Vector3 v3 = transform.position - PlayerMove.Instance.worldPositionOnSpline;
        float distance = v3.magnitude;

        if (distance < 35.0f)
        {
            
            Vector3 projected = PlayerMove.ProjectOntoPlane(v3, transform.forward);
            projected = PlayerMove.ProjectOntoPlane(projected, transform.up);

            // The offset left after projecting with forward and then up must be under 1 unit
            // before a ball is thrown.
            if (projected.magnitude < 1.0f)
            {
                // Free-fall time from the throw point's local height: t = sqrt(-2h / g). With h =
                // 2 and gravity -9.81 that is about 0.64 s.
                float flyTimeByY = Mathf.Sqrt(-2f * BallThrowPoint.localPosition.y / Physics.gravity.y);
                
                // This is how much are run player during the flight of the ball
                float playerRunDistnance = PlayerMove.Instance.speed * flyTimeByY;
                // This is how much spare path to fly ball
                float distanceToHorizontalCollisionPoint = distance - playerRunDistnance;

                // The horizontal speed of the ball
                float distanceToCollisionPoint = distanceToHorizontalCollisionPoint / flyTimeByY;

                // Example: at 30 units with the player at speed 20, the player covers 12.8 in 0.64
                // s, leaving 17.2, so the speed would be 27 and is capped to 16. If the player
                // covers more than the distance, the value goes negative and this cap does not
                // bound it.
                distanceToCollisionPoint = Mathf.Min(distanceToCollisionPoint, 16);

                GameObject ballShell = Cache.GetElement();
                ballShell.transform.position = BallThrowPoint.position;
                ballShell.transform.rotation = BallThrowPoint.rotation;
                ballShell.rigidbody.velocity =   transform.forward*distanceToCollisionPoint;

                // The ball is returned to the cache half a second after its computed fall time.
                ballShell.GetComponent<MageBallController>().SetLifeTime(flyTimeByY + 0.5f);

                ballShell.SetActive(true);
            }
        }

        // Rescheduled on every call, whether or not a ball was thrown; OnHit and OnRelease cancel
        // it.
        Invoke("Throw", 1);
    }


}
