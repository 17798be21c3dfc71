/*
 * Holds an xpValue and turns its collider on half a second after each enabling, through a
 * name-based Invoke.
 */
using UnityEngine;

public class XpFood : MonoBehaviour
{
    public int xpValue;

    public Collider2D thisCollider;

    public Rigidbody2D rb;

    private void OnEnable()
    {
        Invoke("EnableCollider", 0.5f);
    }

    private void EnableCollider()
    {
        thisCollider.enabled = true;
    }
}
