/*
 * Projectile that, on entering a trigger tagged Enemy, kills the first Enemy or Enemy2 component
 * found there and removes itself; Ground just removes it, and other tags pass through.
 */
using UnityEngine;

public class Bubble : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Enemy"))
        {
            Enemy enemy = other.GetComponent<Enemy>();
            if (enemy != null)
            {
                enemy.Die();
                DestroyBubble();
                return;
            }

            Enemy2 enemy2 = other.GetComponent<Enemy2>();
            if (enemy2 != null)
            {
                enemy2.Die();
                DestroyBubble();
                return;
            }
        }
        else if (other.CompareTag("Ground"))
        {
            DestroyBubble();
        }
    }

    void DestroyBubble()
    {
        // The collider is switched off first so no further trigger fires before the object goes at
        // the end of the frame.
        Collider2D col = GetComponent<Collider2D>();
        if (col != null)
        {
            col.enabled = false;
        }
        Destroy(gameObject, 0f);
    }
}
