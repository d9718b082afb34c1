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
    /// Shared across all instances: one is added in Awake and taken away in OnDestroy, so it counts
    /// the enemies alive, whether they die or go with their scene.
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

        // Checked before the velocity is set, so the frame that turns already moves back; with
        // 10 units the enemy turns once it is 10 away from its start height.
        if (Mathf.Abs(transform.position.y - originalY) >= patrolDistance)
        {
            movingUp = !movingUp;
        }

        // An obstacle below sends the enemy up, however long the ray still touches it.
        if (hitDown.collider != null)
        {
            movingUp = true;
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
    }

    public void Die()
    {
        Debug.Log("Enemy1 is dying!");

        if (playerMovement != null)
        {
            playerMovement.DecreaseEnemy1Count(); 
        }
        // The count is decremented in OnDestroy, after DecreaseEnemy1Count runs, so that check
        // sees the value before this death.
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        enemy1Count--;
    }
}
