/*
 * Falling coin kept inactive until Spawn sets its position and a random speed; Update then moves
 * it down each frame and deactivates it once it passes screenHeight.
 */
using Raylib_cs;
using System.Numerics;
using static DizzyRaylib.Program;

internal class Coin {
    public Vector2 Position;
    private readonly Texture2D texture;
    private float speed;

    public bool Active { get; set; }
    public int Width => texture.Width;
    public int Height => texture.Height;

    public Coin(Texture2D tex) {
        texture = tex;
        Active = false;
    }
    public void Spawn(Vector2 p) {
        Position = p;
        // NextDouble is in [0,1), so speed falls in [50, 150) units per second.
        speed = 50f + (float)rnd.NextDouble() * 100f;
        Active = true;
    }
    public void Update(float dt) {
        if (!Active) return;
        Position.Y += speed * dt;
        if (Position.Y > screenHeight) Active = false;
    }
    public void Draw() => Raylib.DrawTexture(texture, (int)Position.X,
                                             (int)Position.Y, Color.White);
}
