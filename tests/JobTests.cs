/*
 * Runs the game's scripts end to end through the example host's scenes and text commands, then
 * checks what they leave behind: velocities, scales, animator flags, log lines, live objects and
 * the current scene. Each test loads a scene with Engine.Load, feeds commands through Play into
 * Host.Run, which advances Engine.Frame, and reads state back through Find and the captured
 * console. Every frame is a fixed 0.02 s, so a frame count in a command is a time: wait 50 is one
 * second.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// One test a job of the game, through the scenes the example host builds and the commands it reads.
/// The engine stand-in and the scripts keep static state, so every test starts from a fresh scene,
/// and all stay in this one class, which xunit runs one test at a time.
/// </summary>
public class JobTests
{
    /// <summary>
    /// Collects everything written through Console, which includes Debug.Log and the host's own
    /// messages, for Count to search.
    /// </summary>
    readonly StringWriter output = new StringWriter();

    public JobTests()
    {
        // Output is redirected before any scene runs, so each test's log holds only that test's
        // lines.
        Console.SetOut(output);
        // Register assigns by indexer, so calling it again in every test overwrites the entries
        // instead of throwing on duplicate keys.
        Scenes.Register();
        Engine.Reset();
        // These counters are static, so they would carry over from the previous test without this
        // reset.
        Enemy.enemy1Count = 0;
        Enemy2.enemy2Count = 0;
    }

    /// <summary>
    /// Each ';' becomes a line break, so "hold A 1;wait 5" runs as two host commands, one after the
    /// other.
    /// </summary>
    static void Play(string commands) => Host.Run(new StringReader(commands.Replace(';', '\n')));

    /// <summary>
    /// Searches only objects still in Engine.objects, so destroyed or removed objects and prefabs
    /// are not found; gives null when none matches.
    /// </summary>
    static T Find<T>() => Object.FindObjectOfType<T>();

    /// <summary>
    /// Looked up on every access, so after a scene reload it gives the new player's body.
    /// </summary>
    static Rigidbody2D PlayerBody => Find<PlayerMovement>().GetComponent<Rigidbody2D>();

    /// <summary>
    /// Splitting on the text gives one more piece than there are occurrences: "x a x a" split by
    /// "a" gives three pieces, so two.
    /// </summary>
    int Count(string log) => output.ToString().Split(log).Length - 1;

    [Theory]
    [InlineData("Main Menu", "Start")]
    [InlineData("GameOver", "Restart")]
    public void MenuStartsTheLevelAndExitQuits(string scene, string start)
    {
        Engine.Load(scene);
        // The click runs inside a frame and the requested scene loads at that frame's end, so the
        // scene has changed once Play returns.
        Play("click " + start);
        Assert.Equal("Level 1", Engine.scene);
        Engine.Load(scene);
        Play("click Exit");
        Assert.True(Engine.quit);
        Assert.Equal(1, Count("Exit button clicked!"));
    }

    [Fact]
    public void RunSetsSpeedFacingAndAnimation()
    {
        Engine.Load("Level 1");
        Play("hold A 10");
        Assert.Equal(-6, PlayerBody.velocity.x);
        Assert.Equal(-1, PlayerBody.transform.localScale.x);
        Assert.True(PlayerBody.GetComponent<Animator>().GetBool("Run"));
        Play("hold D W 5");
        Assert.Equal(6, PlayerBody.velocity.x);
        Assert.True(PlayerBody.velocity.y > 0);
        Assert.Equal(1, PlayerBody.transform.localScale.x);
        Play("wait 1");
        Assert.Equal(0, PlayerBody.velocity.x);
        Assert.False(PlayerBody.GetComponent<Animator>().GetBool("Run"));
    }

    [Fact]
    public void JumpOnlyFromTheGround()
    {
        Engine.Load("Level 1");
        Play("hold W 1");
        Assert.Equal(8, PlayerBody.velocity.y);
        Assert.True(PlayerBody.GetComponent<Animator>().GetBool("Air"));
        Play("hold W 20");
        Assert.True(PlayerBody.velocity.y < 5);
        Play("wait 100");
        // The ground is centred at -5 with height 1, so its top is -4.5; the player's half height
        // is 0.5, so resting puts its centre at -4.
        Assert.Equal(-4, PlayerBody.transform.position.y, 0.01);
        Assert.False(PlayerBody.GetComponent<Animator>().GetBool("Air"));
        Play("hold W 1");
        Assert.Equal(8, PlayerBody.velocity.y);
    }

    [Fact]
    public void ShootFiresTwiceASecondAndBubblesLastTwoSeconds()
    {
        Engine.Load("Level 1");
        // Removed before the first frame, the generator never receives Start or Update, so no
        // platforms appear.
        Engine.objects.Remove(Find<PlatformGenerator>().gameObject);
        // 30 frames are 0.6 s; 65 more bring the total to 1.9 s and 10 more to 2.1 s, either side
        // of two seconds after the first shot.
        Play("hold Space 30");
        Rigidbody2D[] bubbles = Engine.Live().OfType<Bubble>().Select(bubble => bubble.GetComponent<Rigidbody2D>()).ToArray();
        Assert.Equal(2, bubbles.Length);
        Assert.All(bubbles, bubble => Assert.Equal(10, bubble.velocity.x));
        Play("wait 65");
        Assert.Equal(2, Engine.Live().OfType<Bubble>().Count());
        Play("wait 10");
        Assert.Single(Engine.Live().OfType<Bubble>());
    }

    [Fact]
    public void BubbleKillsBothEnemiesAndGoesOnGround()
    {
        Engine.Load("Level 1");
        Enemy2 enemy2 = Find<Enemy2>();
        Play("hold A 1");
        // Each Play call is one frame with Space held; the loop stops at the first log of the
        // death, at most 300 frames.
        for (int frame = 0; frame < 300 && Count("Enemy2 is dying!") == 0; frame++)
            Play("hold Space 1");
        Assert.True(enemy2.GetComponent<Animator>().GetBool("Die"));
        Assert.False(enemy2.GetComponent<SpriteRenderer>().enabled);
        Assert.True(enemy2.GetComponent<Rigidbody2D>().isKinematic);
        // Right after the death the object is still in the scene; six more frames (0.12 s) later
        // it is gone.
        Assert.True(enemy2.gameObject.activeInHierarchy);
        Play("wait 6");
        Assert.False(enemy2.gameObject.activeInHierarchy);
        Play("hold Space 150;wait 110");
        Assert.Equal(1, Count("Enemy1 is dying!"));
        Assert.Equal(1, Count("Enemy2 is dying!"));
        Assert.Null(Find<Enemy>());
        Assert.Equal(0, Enemy.enemy1Count + Enemy2.enemy2Count);
        // With no enemy left, a bubble reaches the left wall in about 1.75 s and goes there.
        Play("hold Space 1;wait 90");
        Assert.Empty(Engine.Live().OfType<Bubble>());
        // Shot just before it reaches the player, the dying Enemy2 no longer touches the player.
        Engine.Load("Level 1");
        // 1 + 315 + 1 + 20 frames, so the shot comes late, when Enemy2 is already close to the
        // player.
        Play("hold A 1;wait 315;hold Space 1;wait 20");
        Assert.Equal(2, Count("Enemy2 is dying!"));
        Assert.Equal(0, Count("Player is dead!"));
    }

    [Fact]
    public void Enemy2TaggedEnemy2DiesOfABubbleItself()
    {
        Engine.Load("Level 1");
        // The tag is changed before the first frame, so the scripts see it from their Start on.
        Find<Enemy2>().gameObject.tag = "Enemy2";
        Play("hold A 1;hold Space 150");
        Assert.Equal(1, Count("Enemy2 is dying!"));
    }

    [Fact]
    public void EnemyLeavesTheGroundUpAndTurnsBackAtPatrolDistance()
    {
        Engine.Load("Level 1");
        Enemy enemy = Find<Enemy>();
        Play("wait 10");
        Assert.Equal(2, enemy.GetComponent<Rigidbody2D>().velocity.y);
        Assert.True(enemy.transform.position.y > -3.9);
        Play("wait 50");
        Assert.Equal(-2, enemy.GetComponent<Rigidbody2D>().velocity.y);
        Assert.True(enemy.GetComponent<SpriteRenderer>().flipX);
        Assert.InRange(enemy.transform.position.y, -3, -2);
    }

    [Fact]
    public void Enemy2WalksAtItsHeightAndTurnsAtAWall()
    {
        Engine.Load("Level 1");
        Enemy2 enemy2 = Find<Enemy2>();
        // Set before the first frame; the body is not kinematic, so it falls from -3 onto the
        // ground top at -4.5, leaving its centre at -4.
        enemy2.transform.position = new Vector2(36, -3);
        Play("wait 10");
        Assert.Equal(2, enemy2.GetComponent<Rigidbody2D>().velocity.x);
        Assert.False(enemy2.GetComponent<SpriteRenderer>().flipX);
        Assert.Equal(-4, enemy2.transform.position.y);
        Play("wait 100");
        Assert.Equal(1, Count("Hit: Right Wall"));
        Assert.Equal(-2, enemy2.GetComponent<Rigidbody2D>().velocity.x);
        Assert.True(enemy2.GetComponent<SpriteRenderer>().flipX);
        Assert.True(enemy2.transform.position.x < 39.8);
    }

    [Fact]
    public void TouchingAnEnemy2KillsThePlayer()
    {
        Engine.Load("Level 1");
        Find<Enemy2>().gameObject.tag = "Enemy2";
        Rigidbody2D body = PlayerBody;
        // 400 frames are 8 s.
        Play("wait 400");
        Assert.Equal(1, Count("Player is dead!"));
        Assert.True(body.GetComponent<Animator>().GetBool("Die"));
        Assert.True(body.isKinematic);
        Assert.False(body.GetComponent<Collider2D>().enabled);
        Assert.False(body.GetComponent<SpriteRenderer>().enabled);
        Assert.Equal("GameOver", Engine.scene);
    }

    [Fact]
    public void ExitOpensOnlyWithNoEnemyLeft()
    {
        Engine.Load("Level 1");
        Play("hold D 40");
        Assert.Equal("Level 1", Engine.scene);
        Play("hold A 40;hold Space 150;hold D 60");
        Assert.Equal("GameOver", Engine.scene);
    }

    [Fact]
    public void ExitOpensAfterARestartOnceTheNewEnemiesAreDead()
    {
        Engine.Load("Level 1");
        // Restart is the button Scenes builds on the GameOver scene, so the level is rebuilt with
        // new enemies before they are shot.
        Play("wait 400;click Restart;hold A 1;hold Space 150;hold D 60");
        Assert.Equal("GameOver", Engine.scene);
    }

    [Fact]
    public void CameraEasesToTheClampedPlayerAndStopsAtDeath()
    {
        Engine.Load("Level 1");
        CameraFollow follow = Find<CameraFollow>();
        Play("wait 1");
        // -2.5 is one eighth of the way from the camera's start at 0 towards the player at -20.
        Assert.Equal(-2.5, follow.transform.position.x, 0.01);
        Play("wait 100");
        Assert.Equal(-20, follow.transform.position.x, 0.01);
        Assert.Equal(0, follow.transform.position.y);
        Play("wait 300");
        Assert.Null(follow.target);
    }

    [Fact]
    public void PlatformsFollowTheRules()
    {
        Engine.Load("Level 1");
        Play("wait 1");
        // Instantiate names copies "(Clone)" after the original; the prefab itself is not in
        // Engine.objects, so only spawned platforms match.
        Transform[] platforms = Engine.objects.Where(gameObject => gameObject.name == "Platform(Clone)").Select(gameObject => gameObject.transform).ToArray();
        Assert.InRange(platforms.Length, 5, 10);
        for (int i = 0; i < platforms.Length; i++)
        {
            // Platforms are checked in creation order: platform 2, for example, must lie between y
            // 2 and 4.
            Assert.InRange(platforms[i].position.y, -4 + 3 * i, -2 + 3 * i);
            Assert.InRange(platforms[i].localScale.x, 3, 6);
            Assert.True(i == 0 || Math.Abs(platforms[i].position.y - platforms[i - 1].position.y) <= 5);
            // Every platform stays at least 1 unit from each earlier one.
            Assert.All(platforms.Take(i), other => Assert.True(Vector3.Distance(other.position, platforms[i].position) >= 1));
        }
    }
}
