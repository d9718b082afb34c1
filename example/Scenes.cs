// Example host: the game's three scenes, built in code with the values the Inspector would give
// (scene files are engine assets and are not written). Private serialized fields are set by
// reflection, as the engine's serializer does.
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    const int groundLayer = 8;

    public static void Register()
    {
        Engine.scenes["Main Menu"] = () => Menu<MainMenuController>("Start");
        Engine.scenes["GameOver"] = () => Menu<EndGameController>("Restart");
        Engine.scenes["Level 1"] = Level1;
    }

    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

    static void Menu<T>(string first) where T : MonoBehaviour, new()
    {
        T controller = new GameObject("Canvas").AddComponent<T>();
        Set(controller, first.ToLower() + "Button", new GameObject(first).AddComponent<Button>());
        Set(controller, "exitButton", new GameObject("Exit").AddComponent<Button>());
    }

    /// <summary>An object at (x, y) scaled to width by height, with a box collider of that size.</summary>
    static GameObject Box(string name, string tag, float x, float y, float width, float height, bool prefab = false)
    {
        GameObject box = new GameObject(name, prefab) { tag = tag };
        box.transform.position = new Vector2(x, y);
        box.transform.localScale = new Vector3(width, height, 1);
        box.AddComponent<Collider2D>();
        return box;
    }

    static GameObject Ground(string name, float x, float y, float width, float height, bool prefab = false)
    {
        GameObject ground = Box(name, "Ground", x, y, width, height, prefab);
        ground.layer = groundLayer;
        return ground;
    }

    static GameObject Body(string name, string tag, float x, bool kinematic)
    {
        GameObject body = Box(name, tag, x, -4, 1, 1);
        body.AddComponent<Rigidbody2D>().isKinematic = kinematic;
        body.AddComponent<SpriteRenderer>();
        body.AddComponent<Animator>();
        return body;
    }

    /// <summary>
    /// Ground from -42 to 42 with its top at -4.5, walls at -38 and 41; from left to right Enemy2,
    /// Enemy, the player at -20 and the exit at -15; the platforms fall between -13 and 13.
    /// </summary>
    static void Level1()
    {
        GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>();
        CameraFollow follow = camera.AddComponent<CameraFollow>();
        Set(follow, "offset", new Vector3(0, 1, -10));
        Set(follow, "minX", -25f);
        Set(follow, "maxX", 25f);
        Set(follow, "maxY", 10f);

        Ground("Ground", 0, -5, 84, 1);
        Ground("Left Wall", -38, 0, 1, 20);
        Ground("Right Wall", 41, 0, 1, 20);
        Box("Exit", "Exit", -15, -3.5f, 1, 2).GetComponent<Collider2D>().isTrigger = true;

        GameObject bubble = Box("Bubble", "Bubble", 0, 0, 0.5f, 0.5f, true);
        bubble.GetComponent<Collider2D>().isTrigger = true;
        bubble.AddComponent<Rigidbody2D>().gravityScale = 0;
        bubble.AddComponent<Bubble>();

        GameObject player = Body("Player", "Player", -20, false);
        PlayerMovement movement = player.AddComponent<PlayerMovement>();
        Set(movement, "speed", 3f);
        Set(movement, "jumpForce", 8f);
        Set(movement, "bubblePrefab", bubble);
        Set(movement, "shootingPoint", player.transform);

        Set(new GameObject("Platform Generator").AddComponent<PlatformGenerator>(), "platformPrefab", Ground("Platform", 0, 0, 1, 1, true));

        Enemy enemy = Body("Enemy", "Enemy", -28, true).AddComponent<Enemy>();
        enemy.obstacleLayer = 1 << groundLayer;
        enemy.patrolDistance = 2;
        Body("Enemy2", "Enemy", -34, false).AddComponent<Enemy2>().groundLayer = 1 << groundLayer;
    }
}
