/*
 * Horizontal patroller held at its starting height: each frame it resets y, casts a short ray
 * ahead on groundLayer, reverses when it hits something, then sets velocity and sprite flip. A
 * Player or Bubble trigger calls Die, which notifies PlayerMovement, freezes and hides the enemy
 * and destroys it 0.1 s later. A static count goes up in Awake and down in OnDestroy so
 * PlayerMovement can tell how many remain.
 */
using UnityEngine;

public class Enemy2 : MonoBehaviour
{
    public float moveSpeed = 2f;
    public float patrolDistance = 10f;
    private bool movingRight = true;
    private Rigidbody2D rb;
    private SpriteRenderer spriteRenderer;
    private Collider2D enemyCollider;
    public LayerMask groundLayer;
    private float originalY;
    private Animator anim;
    private PlayerMovement playerMovement;
    /// <summary>
    /// Shared by all instances; PlayerMovement reads it when the player reaches the exit.
    /// </summary>
    public static int enemy2Count;

    void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        anim = GetComponent<Animator>();
        enemyCollider = GetComponent<Collider2D>();
        playerMovement = FindObjectOfType<PlayerMovement>();
        originalY = transform.position.y;
        enemy2Count++;
    }

    void Update()
    {
        Patrol();
    }

    void Patrol()
    {
        Vector2 currentPos = transform.position;
        // Snapping back to originalY every frame cancels vertical drift from gravity or
        // collisions, so only x changes.
        transform.position = new Vector2(currentPos.x, originalY);

        // The 0.8-unit ray starts at the enemy's position and points the way it is moving, so a
        // hit flips the direction before this frame's velocity is set.
        RaycastHit2D hitForward = Physics2D.Raycast(transform.position, movingRight ? Vector2.right : Vector2.left, 0.8f, groundLayer);
        Debug.DrawRay(transform.position, movingRight ? Vector2.right : Vector2.left, Color.red);

        if (hitForward.collider != null)
        {
            Debug.Log("Hit: " + hitForward.collider.name);
            movingRight = !movingRight;
        }

        if (movingRight)
        {
            rb.velocity = new Vector2(moveSpeed, rb.velocity.y);
            spriteRenderer.flipX = false;
        }
        else
        {
            rb.velocity = new Vector2(-moveSpeed, rb.velocity.y);
            spriteRenderer.flipX = true;
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            Die();
        }
        if (other.CompareTag("Bubble"))
        {
            Die();
        }
    }

    /// <summary>
    /// Nothing guards against a second call, but the count is decremented once, in OnDestroy.
    /// </summary>
    public void Die()
    {
        Debug.Log("Enemy2 is dying!");

        if (playerMovement != null)
        {
            // Runs before OnDestroy lowers enemy2Count, so the check there still counts this
            // enemy.
            playerMovement.DecreaseEnemy2Count(); 
        }

        if (anim != null)
        {
            anim.SetTrigger("Die");
        }

        // Made kinematic, hidden and its collider turned off right away so the enemy stops
        // interacting during the 0.1 s before destruction.
        rb.velocity = Vector2.zero;
        rb.isKinematic = true;
        rb.gravityScale = 0;
        spriteRenderer.enabled = false;
        enemyCollider.enabled = false;
        Destroy(gameObject, 0.1f);
    }

    void OnDestroy()
    {
        enemy2Count--;
    }
}
