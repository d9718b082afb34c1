using UnityEngine;

public class Enemy : MonoBehaviour
{
    public float moveSpeed = 2f;
    public float patrolDistance = 10f;
    private bool movingUp = true;
    private float originalY;
    private Rigidbody2D rb;
    private SpriteRenderer spriteRenderer;
    public LayerMask obstacleLayer;
    public float detectionDistance = 0.5f;
    private PlayerMovement playerMovement;
    /// <summary>
    /// Shared across all instances and never reset here, so a reloaded scene keeps counting from
    /// the previous value.
    /// </summary>
    public static int enemy1Count;

    void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        playerMovement = FindObjectOfType<PlayerMovement>();
        // Counted in Awake so that every enemy placed in the scene is registered before the player
        // can reach the exit.
        enemy1Count++;

        originalY = transform.position.y;
    }

    void Update()
    {
        Patrol();
    }

    void Patrol()
    {
        RaycastHit2D hitDown = Physics2D.Raycast(transform.position, Vector2.down, detectionDistance, obstacleLayer);

        // Any obstacle below reverses direction, and this repeats every frame while the ray still
        // touches it.
        if (hitDown.collider != null)
        {
            movingUp = !movingUp; 
        }

        if (movingUp)
        {
            rb.velocity = new Vector2(rb.velocity.x, moveSpeed);
            spriteRenderer.flipX = false;
        }
        else
        {
            rb.velocity = new Vector2(rb.velocity.x, -moveSpeed);
            spriteRenderer.flipX = true;
        }

        // Checked after the velocity is set, so the reversal takes effect on the next frame; with
        // 10 units the enemy turns once it is 10 away from its start height.
        if (Mathf.Abs(transform.position.y - originalY) >= patrolDistance)
        {
            movingUp = !movingUp;
        }
    }

    public void Die()
    {
        Debug.Log("Enemy1 is dying!");

        if (playerMovement != null)
        {
            playerMovement.DecreaseEnemy1Count(); 
        }
        // The count is decremented after DecreaseEnemy1Count runs, so that check sees the value
        // before this death.
        enemy1Count--;
        Destroy(gameObject);
    }
}
