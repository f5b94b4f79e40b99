/*
 * Short-lived spark: Spawn launches it in a random direction at 100 units per second, Update moves
 * it while its half-second life runs down, and Draw fades it.
 */
using System;
using Raylib_cs;
using System.Numerics;
using static DizzyRaylib.Program;

internal class Particle {
    private Vector2 pos, vel;
    private float life;
    private const float maxLife = 0.5f;

    public Particle() { life = 0f; }
    public void Spawn(Vector2 origin) {
        pos = origin;
        float angle = rnd.NextSingle() * MathF.PI * 2f;
        vel = new Vector2(MathF.Cos(angle), MathF.Sin(angle)) * 100f;
        life = maxLife;
    }
    public void Update(float dt) {
        if (life <= 0f) return;
        life -= dt;
        pos += vel * dt;
    }
    public void Draw() {
        if (life <= 0f) return;
        // Alpha scales from 255 at spawn down to 0; for example, life 0.25 gives 127.
        float alpha = life / maxLife;
        Raylib.DrawCircle((int)pos.X, (int)pos.Y, 1,
                          new Color(255, 255, 255, (int)(alpha * 255)));
    }
}
