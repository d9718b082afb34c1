// Stand-in for the Unity engine's 2D physics, no more than the game needs: bodies move by their
// velocity and fall with gravity, a falling body stops on top of a solid collider that has no body,
// contacts that begin are reported, and rays hit the boxes of the layers asked for.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public struct LayerMask
{
    public int value;

    public static implicit operator int(LayerMask mask) => mask.value;
    public static implicit operator LayerMask(int value) => new LayerMask { value = value };
}

public class Rigidbody2D : Component
{
    public Vector2 velocity;
    public bool isKinematic;
    public float gravityScale = 1f;
}

/// <summary>An axis-aligned box of size, scaled by its object's scale, centred on its position.</summary>
public class Collider2D : Component
{
    public bool isTrigger;
    public Vector2 size = new Vector2(1, 1);

    Vector2 Extent => new Vector2(size.x * Math.Abs(transform.localScale.x) / 2, size.y * Math.Abs(transform.localScale.y) / 2);
    internal Vector2 Min => new Vector2(transform.position.x - Extent.x, transform.position.y - Extent.y);
    internal Vector2 Max => new Vector2(transform.position.x + Extent.x, transform.position.y + Extent.y);

    /// <summary>Boxes closer than this touch, so a body resting on a floor stays in contact.</summary>
    internal const float margin = 0.01f;

    internal bool Touches(Collider2D other) =>
        Min.x <= other.Max.x + margin && other.Min.x <= Max.x + margin && Min.y <= other.Max.y + margin && other.Min.y <= Max.y + margin;
}

public class Collision2D
{
    public GameObject gameObject;
}

public struct RaycastHit2D
{
    public Collider2D collider;
}

public static class Physics2D
{
    const float gravity = 9.81f;
    static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

    static List<Collider2D> Colliders() => Engine.Live().OfType<Collider2D>().Where(collider => collider.enabled).ToList();

    /// <summary>The nearest collider of layerMask that the ray meets within distance, one it starts inside included.</summary>
    public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
    {
        RaycastHit2D hit = new RaycastHit2D();
        foreach (Collider2D collider in Colliders().Where(collider => (layerMask >> collider.gameObject.layer & 1) != 0))
        {
            float near = 0, far = distance;
            for (int axis = 0; axis < 2; axis++)
            {
                float a = (collider.Min[axis] - origin[axis]) / direction[axis], b = (collider.Max[axis] - origin[axis]) / direction[axis];
                near = Math.Max(near, Math.Min(a, b));
                far = Math.Min(far, Math.Max(a, b));
            }
            if (near <= far)
            {
                hit.collider = collider;
                distance = near;
            }
        }
        return hit;
    }

    internal static void Step()
    {
        List<Collider2D> colliders = Colliders();
        foreach (Rigidbody2D body in Engine.Live().OfType<Rigidbody2D>())
        {
            Collider2D own = body.GetComponent<Collider2D>();
            float bottom = own == null ? 0 : own.Min.y;
            if (!body.isKinematic)
                body.velocity.y -= gravity * body.gravityScale * Time.step;
            body.transform.position += new Vector3(body.velocity.x * Time.step, body.velocity.y * Time.step, 0);
            if (body.isKinematic || own == null || !own.enabled || own.isTrigger || body.velocity.y > 0)
                continue;
            foreach (Collider2D floor in colliders.Where(floor => !floor.isTrigger && floor.GetComponent<Rigidbody2D>() == null))
            {
                if (own.Touches(floor) && bottom >= floor.Max.y - Collider2D.margin)
                {
                    body.transform.position.y += floor.Max.y - own.Min.y;
                    body.velocity.y = 0;
                }
            }
        }

        HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
        for (int i = 0; i < colliders.Count; i++)
        {
            for (int j = i + 1; j < colliders.Count; j++)
            {
                Collider2D a = colliders[i], b = colliders[j];
                if (a.GetComponent<Rigidbody2D>() == null && b.GetComponent<Rigidbody2D>() == null || !a.Touches(b) || !now.Add((a, b)) || touching.Contains((a, b)))
                    continue;
                // The later-made collider hears of the contact first.
                Enter(b, a);
                Enter(a, b);
            }
        }
        touching = now;
    }

    /// <summary>A contact is not reported to a collider disabled by the other side's callback.</summary>
    static void Enter(Collider2D self, Collider2D other)
    {
        if (!self.enabled || !other.enabled)
            return;
        if (self.isTrigger || other.isTrigger)
            self.gameObject.SendMessage("OnTriggerEnter2D", other);
        else
            self.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = other.gameObject });
    }
}
