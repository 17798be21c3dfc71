/*
 * Late in each frame, moves this object to the target's x and y, keeping its own z.
 */
using UnityEngine;

public class FollowCamera : MonoBehaviour
{
    public Transform target;

    private void LateUpdate()
    {
        if (target != null)
        {
            transform.position = new Vector3(target.position.x, target.position.y, transform.position.z);
        }
    }
}
