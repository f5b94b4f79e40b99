/*
 * Falling drop drawn at dropScale: Spawn places it above the top edge with a random speed, Update
 * moves it down until it passes screenHeight, and Draw skips inactive drops.
 */
using Raylib_cs;
using System.Numerics;
using static DizzyRaylib.Program;

internal class Drop {
    public Vector2 Position;
    private readonly Texture2D texture;
    private float speed;

    public bool Active { get; set; }
    public Drop(Texture2D tex) {
        texture = tex;
        Active = false;
    }
    public void Spawn(float x) {
        // Minus the scaled height puts the whole sprite above the screen, so it slides in instead
        // of popping up.
        Position = new Vector2(x, -texture.Height * dropScale);
        speed = dropSpeedMin + (float)rnd.NextDouble() * (dropSpeedMax - dropSpeedMin);
        Active = true;
    }
    public void Update(float dt) {
        if (!Active) return;
        Position.Y += speed * dt;
        if (Position.Y > screenHeight) Active = false;
    }
    public void Draw() {
        if (!Active) return;
        Raylib.DrawTexturePro(
            texture,
            new Rectangle(0, 0, texture.Width, texture.Height),
            new Rectangle(Position.X, Position.Y,
                          texture.Width * dropScale,
                          texture.Height * dropScale),
            Vector2.Zero,
            0f,
            Color.White);
    }
}
