/*
 * Player controller: each Update reads horizontal input to set velocity and facing, jumps on W
 * while grounded and fires bubbles on Space with a half-second cooldown. Colliding with an Enemy
 * or Enemy2 tag kills the player and loads GameOver; touching the Exit trigger loads GameOver only
 * when both enemy classes' static counts are zero. It attaches CameraFollow in Start and detaches
 * it on death, and Enemy and Enemy2 call its Decrease methods as they die.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerMovement : MonoBehaviour
{
    [SerializeField]
    private float speed;
    [SerializeField]
    private float bubbleSpeed= 10f;
    [SerializeField]
    private float jumpForce = 5f;
    [SerializeField]
    private GameObject bubblePrefab;
    [SerializeField]
    private Transform shootingPoint;
    [SerializeField]
    private float speedMultiplier = 2f;

    private float shootCooldown = 0.5f;
    /// <summary>
    /// Starting at -1 lets the first shot fire at once, since any Time.time of 0 or more passes the
    /// cooldown test.
    /// </summary>
    private float lastShootTime = -1f;

    private Rigidbody2D body;
    private Animator anim;
    private SpriteRenderer spriteRenderer;
    private bool Air;

    private bool allEnemiesKilled = false;
    private CameraFollow cameraFollow;

    void Awake()
    {
        body = GetComponent<Rigidbody2D>();
        anim = GetComponent<Animator>();
        spriteRenderer = GetComponent<SpriteRenderer>();

        // Camera.main must exist at Awake; a camera without CameraFollow leaves the field null,
        // which later uses check.
        cameraFollow = Camera.main.GetComponent<CameraFollow>();
    }

    void Start()
    {
        if (cameraFollow != null)
        {
            cameraFollow.StartFollowing(transform); 
        }
    }

    void Update()
    {
        float horizontalInput = Input.GetAxis("Horizontal");

        if (body != null && !IsDead())
        {
            // Horizontal speed is input times speed times speedMultiplier, and y is kept so jumps
            // and falls continue.
            body.velocity = new Vector2(horizontalInput * speed * speedMultiplier, body.velocity.y);
        }

        if (horizontalInput > 0.01f)
        {
            // Facing is stored as the sign of scale x, which Shoot reads as the bubble direction.
            transform.localScale = Vector3.one;
        }
        else if (horizontalInput < -0.01f)
        {
            transform.localScale = new Vector3(-1, 1, 1);
        }

        // Holding W jumps again only after a Ground collision has cleared Air.
        if (Input.GetKey(KeyCode.W) && !Air)
        {
            Jump();
        }

        if (Input.GetKey(KeyCode.Space) && Time.time >= lastShootTime + shootCooldown)
        {
            Shoot();
            lastShootTime = Time.time;
        }

        anim.SetBool("Run", horizontalInput != 0);
        anim.SetBool("Air", Air);
    }

    void Jump()
    {
        body.velocity = new Vector2(body.velocity.x, jumpForce);
        Air = true;
    }

    void Shoot()
    {
        GameObject bubble = Instantiate(bubblePrefab, shootingPoint.position, Quaternion.identity);

        Rigidbody2D bubbleRb = bubble.GetComponent<Rigidbody2D>();

        float direction = transform.localScale.x;
        // With bubbleSpeed 10 and the player facing left this gives a velocity of (-10, 0); the
        // bubble is removed after 2 s if nothing else removes it first.
        bubbleRb.velocity = new Vector2(direction * bubbleSpeed, 0);


        Destroy(bubble, 2f);
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Enemy"))
        {
            Die();
        }

        if (collision.gameObject.CompareTag("Enemy2"))
        {
            Die();
        }

        if (collision.gameObject.CompareTag("Ground"))
        {
            Air = false;
        }
    }

    void Die()
    {
        Debug.Log("Player is dead!");

        if (anim != null)
        {
            anim.SetTrigger("Die");
        }

        body.velocity = new Vector2(0, body.velocity.y);
        body.isKinematic = true;

        Collider2D playerCollider = GetComponent<Collider2D>();
        if (playerCollider != null)
        {
            playerCollider.enabled = false;
        }

        if (spriteRenderer != null)
        {
            spriteRenderer.enabled = false;
        }

        if (cameraFollow != null)
        {
            cameraFollow.StopFollowing();
        }

        Destroy(gameObject, 1f);

        // GameOver is loaded right away, without waiting for the 1 s destroy.
        SceneManager.LoadScene("GameOver");
    }

    private bool IsDead()
    {
        return body == null || !body.gameObject.activeInHierarchy;
    }

    public void SetAllEnemiesKilled(bool value)
    {
        allEnemiesKilled = value;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Exit"))
        {
            if (Enemy.enemy1Count == 0 && Enemy2.enemy2Count == 0)
            {
                SceneManager.LoadScene("GameOver");
            }
        }
    }

    public void DecreaseEnemy1Count()
    {
        if (Enemy.enemy1Count <= 0)
        {
            SetAllEnemiesKilled(true);
        }
    }

    public void DecreaseEnemy2Count()
    {
        if (Enemy2.enemy2Count <= 0)
        {
            SetAllEnemiesKilled(true);
        }
    }

}
