/*
 * Drives a thrown knife. Initialize makes it spin on a timer and expire after 1.5 seconds, or
 * sooner if it hits an object tagged Player. Both endings stop the motion, tell the owning
 * PlayerController to recheck its current knife and clear isFire, then park the knife inactive
 * under the hand transform. isDeath stops the timed ending once the knife has already ended.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Knife : MonoBehaviour
{
    public Rigidbody2D rb;
    public Collider2D thisCollider;

    public SpriteRenderer thisRenderer;

    public PlayerController playerController;

    public bool isDeath;

    /// <summary>
    /// Rotate ticks every 0.08 seconds, turning the knife 22 degrees about the down axis each time.
    /// </summary>
    public void Initialize()
    {
        isDeath = false;
        Invoke("Disable", 1.5f);
        InvokeRepeating("Rotate", 0.08f, 0.08f);
    }

    /// <summary>
    /// Resets the knife and deactivates it in place without notifying the PlayerController or
    /// changing its parent; it also sets rb.simulated back to true, which the other endings leave
    /// unchanged.
    /// </summary>
    public void DisableCheck()
    {
        CancelInvoke("Disable");
        CancelInvoke("Rotate");
        thisCollider.enabled = false;
        rb.velocity = Vector2.zero;
        rb.simulated = true;
        thisRenderer.color = new Color(thisRenderer.color.r, thisRenderer.color.g, thisRenderer.color.b, 1f);
        transform.position = Vector3.zero;

        gameObject.SetActive(false);
    }

    public void DisableOnDeath() //Ölünce kapat
    {
        isDeath = true;
        CancelInvoke("Disable");
        CancelInvoke("Rotate");
        thisCollider.enabled = false;
        rb.velocity = Vector2.zero;
        thisRenderer.color = new Color(thisRenderer.color.r, thisRenderer.color.g, thisRenderer.color.b, 1f);
        playerController.CheckCurrentKnife();
        playerController.isFire = false;
        transform.SetParent(playerController.handTransform);

        gameObject.SetActive(false);
    }

    /// <summary>
    /// Timed ending, invoked 1.5 seconds after Initialize. The isDeath guard lets it run once and
    /// skips a knife already ended by a hit. An inactive object cannot start a coroutine, so an
    /// inactive knife is reparented at once instead.
    /// </summary>
    public void Disable()
    {
        if (!isDeath)
        {
            isDeath = true;
            CancelInvoke("Rotate");
            thisCollider.enabled = false;
            rb.velocity = Vector2.zero;
            playerController.CheckCurrentKnife();
            playerController.isFire = false;
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(DisableAnim());
            }
            else
            {
                transform.SetParent(playerController.handTransform);
            }
        }
    }

    private IEnumerator DisableAnim()
    {
        float mColorAlpha = thisRenderer.color.a;
        Vector3 mScale = thisRenderer.transform.localScale;
        Vector2 mNewScale = mScale * 1.2f;

        // t grows by 0.9 per second, so the fade lasts about 1.1 seconds: alpha falls linearly to
        // 0 while the scale eases toward 1.2 times its start.
        for (float t = 0f; t < 1f; t += Time.deltaTime * 0.9f)
        {
            if (thisRenderer != null)
            {
                Color color = thisRenderer.color;
                color.a = Mathf.Lerp(mColorAlpha, 0f, t);
                thisRenderer.transform.localScale = Vector2.Lerp(thisRenderer.transform.localScale, mNewScale, t);
                thisRenderer.color = color;
            }
            yield return null;
        }

        // Restores the original alpha and scale, so the knife looks unchanged when it is reused.
        thisRenderer.color = new Color(thisRenderer.color.r, thisRenderer.color.g, thisRenderer.color.b, mColorAlpha);
        thisRenderer.transform.localScale = mScale;
        transform.SetParent(playerController.handTransform);
        gameObject.SetActive(false);
    }

    private void Rotate()
    {
        transform.Rotate(Vector3.down * 22f);
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            DisableOnDeath();
        }
    }
}
