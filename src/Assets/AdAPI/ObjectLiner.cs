/*
 * Moves this object from where it stands when enabled to the target's position over a set time,
 * then runs the AddEventDelegate list and disables itself. OnEnable records the start point and
 * time, and Update interpolates each frame by elapsed time over the duration, either straight or
 * shaped by the curve. The target position is read every frame, so a moving target is followed.
 */
using UnityEngine;

/// <summary>
/// What you collider move to the target at gameobject.
/// </summary>
[RequireComponent(typeof(AddEventDelegate))]

public class ObjectLiner : MonoBehaviour
{
    public enum AnimationTyoe
    {
        /// <summary>
        /// Move at the constant time.
        /// </summary>
        Constant,
        /// <summary>
        /// Move at the non-linear.
        /// </summary>
        Curve
    }

    public AnimationTyoe type;

    /// <summary>
    /// The target object of the position.
    /// </summary>
    [SerializeField] Transform target_obj;

    /// <summary>
    /// Time seconds.
    /// </summary>
    [SerializeField] float time;

    [SerializeField] AnimationCurve curve;

    [SerializeField] AddEventDelegate completed_event;

    float starttime;
    Vector3 start;
    Transform this_obj;


    void OnEnable()
    {
        this_obj = this.transform;

        // A zero or negative time snaps the object to the target and disables it without firing
        // the completion event.
        if (time <= 0)
        {
            this_obj.position = target_obj.position;
            enabled = false;
            return;
        }

        if (completed_event == null)
        {
            completed_event = GetComponent<AddEventDelegate>();
        }

        starttime = Time.timeSinceLevelLoad;
        start = this_obj.position;
    }

    void Update()
    {
        float deltatime = Time.timeSinceLevelLoad - starttime;
        // With time 2 and 0.5 seconds elapsed, t is 0.25, a quarter of the way.
        float t = deltatime / time;

        if (t >= 1)
        {
            this_obj.position = target_obj.position;
            if (completed_event != null)
            {
                completed_event.StartEvent();
            }
            enabled = false;
            return;
        }

        if (type == AnimationTyoe.Constant)
        {
            this_obj.position = Vector3.Lerp(start, target_obj.position, t);
        }
        else if (type == AnimationTyoe.Curve)
        {
            // Vector3.Lerp clamps its factor to the range 0 to 1, so curve values outside it stop
            // at the start or the target.
            float lerp = curve.Evaluate(t);
            this_obj.position = Vector3.Lerp(start, target_obj.position, lerp);
        }
    }

    void OnDrawGizmosSelected()
    {
        if (this_obj == null) return;
        Gizmos.DrawSphere(target_obj.position, 0.1f);
        Gizmos.DrawSphere(start, 0.1f);

        Gizmos.DrawLine(start, target_obj.position);
    }
}
