/*
 * Falling pickup with a fixed speed of 100 units per second: Spawn puts it just above the top at
 * x, Update moves it down and deactivates it past screenHeight, and Draw skips it while inactive.
 */
using Raylib_cs;
using System.Numerics;
using static DizzyRaylib.Program;

internal class LifeDrop {
    public Vector2 Position;
    private readonly Texture2D texture;
    private const float speed = 100f;

    public bool Active { get; set; }
    public LifeDrop(Texture2D tex) {
        texture = tex;
        Active = false;
    }
    public void Spawn(float x) {
        Position = new Vector2(x, -texture.Height);
        Active = true;
    }
    public void Update(float dt) {
        if (!Active) return;
        Position.Y += speed * dt;
        if (Position.Y > screenHeight) Active = false;
    }
    public void Draw() {
        if (!Active) return;
        Raylib.DrawTexture(texture, (int)Position.X,
                           (int)Position.Y, Color.White);
    }
}
