/*
 * Straight projectile: Fire aims it from start toward target, Update moves it 110 units per second
 * along that unit direction, and it deactivates once it leaves a fixed bounds box.
 */
using Raylib_cs;
using System.Numerics;
using static DizzyRaylib.Program;
internal class Web {
    public Vector2 Position;
    private readonly Texture2D texture;
    private Vector2 direction;

    public bool Active { get; set; }
    public Web(Texture2D tex) {
        texture = tex;
        Active = false;
    }
    public void Fire(Vector2 start, Vector2 target, float d) {
        Position = start;
        // Normalizing makes the speed independent of how far away the target is.
        direction = Vector2.Normalize(target - start);
        Active = true;
    }
    public void Update(float dt) {
        if (!Active) return;
        Position += direction * (110f * dt);
        if (Position.Y > 370f || Position.X < -50f || Position.X > 530f)
            Active = false;
    }
    public void Draw() {
        Raylib.DrawLineEx(Position, Position - direction * webSize,
                          2f, new Color(200, 200, 255, 255));
    }
}
