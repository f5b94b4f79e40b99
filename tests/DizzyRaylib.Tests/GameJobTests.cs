/*
 * Exercises each game job against the real loaded resources by setting Program's private static
 * fields through the Game reflection helper, then calling one Update or action method directly
 * with a chosen frame time. The constructor skips every test when the fixture could not load
 * raylib, and otherwise calls InitGame, so each test starts from reset lives, score and entity
 * lists. The properties below call Game.Get on every access, so they always return whatever object
 * the field holds at that moment.
 */
using System.Numerics;
using Raylib_cs;
using Xunit;

/// <summary>
/// One test a job of shared/JOBS.md, each from a fresh InitGame, driving the game's own Update
/// methods with the state that a key would have set.
/// </summary>
[Collection("game")]
public class GameJobTests
{
    public GameJobTests()
    {
        // Skip.If throws when the condition holds, so InitGame never runs without a window.
        Skip.If(GameFixture.SkipReason != null, GameFixture.SkipReason);
        Game.Call("InitGame");
    }

    private static int Lives => Game.Get<int>("lives");
    private static List<Web> Webs => Game.Get<List<Web>>("webs");
    private static List<Drop> Drops => Game.Get<List<Drop>>("drops");
    private static List<LifeDrop> LifeDrops => Game.Get<List<LifeDrop>>("lifeDrops");
    private static Coin Coin => Game.Get<Coin>("coin");
    /// <summary>
    /// Held as object and compared with values from Game.SpiderState, which parses a name into the
    /// field's own enum type.
    /// </summary>
    private static object Spider => Game.Get<object>("spiderState");

    /// <summary>
    /// Spawns the first drop and moves it onto the player's centre, so the zero-length UpdateDrops
    /// step checks the overlap at exactly that point.
    /// </summary>
    private static void DropOnThePlayer()
    {
        Drops[0].Spawn(0);
        Drops[0].Position = Game.PlayerCentre;
        Game.Call("UpdateDrops", 0f);
    }

    [SkippableFact]
    public void Start_LoadsEveryResourceAndPutsThePlayerOnTheGround()
    {
        var sizes = new Dictionary<string, (int, int)>
        {
            ["tlo"] = (480, 320), ["splash"] = (480, 320), ["dizzyLeft"] = (32, 32), ["dizzyRight"] = (32, 32),
            ["dizzyUp"] = (32, 32), ["dizzyIdle"] = (32, 32), ["dropTex"] = (32, 32), ["parasolTex"] = (32, 16),
            ["webTex"] = (15, 15), ["coinTex"] = (16, 16), ["eggTex"] = (16, 20), ["spiderTex"] = (32, 32),
        };
        foreach (var (name, size) in sizes)
        {
            var texture = Game.Get<Texture2D>(name);
            // Pairing the name into both tuples puts the failing texture's name in the assertion
            // message.
            Assert.Equal((name, size), (name, (texture.Width, texture.Height)));
        }
        foreach (var texture in Game.Get<Texture2D[]>("walkLeft").Concat(Game.Get<Texture2D[]>("walkRight")))
            Assert.Equal((32, 32), (texture.Width, texture.Height));
        // A non-zero stream buffer shows that each sound was actually loaded by the audio device.
        foreach (var name in new[] { "sfxShot", "sfxHit", "sfxCoin", "sfxDrop", "sfxParasol", "sfxSpider", "sfxDestroy" })
            Assert.NotEqual(IntPtr.Zero, (IntPtr)Game.Get<Sound>(name).Stream.Buffer);
        Assert.NotEqual(IntPtr.Zero, (IntPtr)Game.Get<Music>("bgMusic").Stream.Buffer);

        // The 320-pixel background height, less the 32-pixel sprite, less 10, gives a start height
        // of 278.
        Assert.Equal(320 - 32 - 10, Game.Get<Vector2>("pos").Y);
        Assert.Equal(3, Lives);
        Assert.Equal(0, Game.Get<int>("score"));
    }

    [SkippableFact]
    public void Jump_RisesSixtySixPixelsAndLandsOnBaseY()
    {
        float baseY = Game.Get<float>("baseY");
        // Sets the state that a jump key would leave: isJumping on and the vertical velocity at
        // jumpPower.
        Game.Set("isJumping", true);
        Game.Set("vel", new Vector2(0, Game.Get<float>("jumpPower")));
        float top = baseY;
        // Runs at most 40 frames of 1/60 s and stops as soon as UpdatePlayer clears isJumping; top
        // keeps the smallest Y, which is the highest point because screen Y grows downward.
        for (int frame = 0; frame < 40 && Game.Get<bool>("isJumping"); frame++)
        {
            Game.Call("UpdatePlayer", 1 / 60f);
            top = Math.Min(top, Game.Get<Vector2>("pos").Y);
        }
        Assert.Equal(baseY - 66, top);
        Assert.Equal(baseY, Game.Get<Vector2>("pos").Y);
        Assert.False(Game.Get<bool>("isJumping"));
    }

    [SkippableFact]
    public void Web_IsFiredAtThePlayerAndAHitCostsALife()
    {
        var origin = new Vector2(325, 195);
        // Putting webTimer at nextWebDelay is expected to make UpdateWebs fire one web even with a
        // zero time step.
        Game.Set("webTimer", Game.Get<float>("nextWebDelay"));
        Game.Call("UpdateWebs", 0f);
        var web = Assert.Single(Webs, w => w.Active);
        Assert.Equal(origin, web.Position);
        // Calling Update directly moves the web without any hit check; after one second it has
        // gone 110 pixels, and the distance to the player's centre has shrunk by exactly that
        // much, so it flies straight at the player.
        web.Update(1f);
        Assert.Equal(110f, Vector2.Distance(origin, web.Position), 3);
        Assert.Equal(Vector2.Distance(origin, Game.PlayerCentre) - 110f,
                     Vector2.Distance(web.Position, Game.PlayerCentre), 3);

        // A second active web and a coin on screen show that a hit clears every web and the coin,
        // not only the web that hit.
        Webs[1].Fire(Vector2.Zero, Vector2.One, 0f);
        Coin.Spawn(Vector2.Zero);
        web.Position = Game.PlayerCentre;
        Game.Call("UpdateWebs", 0f);
        Assert.Equal(2, Lives);
        Assert.DoesNotContain(Webs, w => w.Active);
        Assert.False(Coin.Active);
        Assert.Equal(1f, Game.Get<float>("fadeTimer"));
    }

    [SkippableFact]
    public void Coin_CaughtByThePlayerAddsTenPoints()
    {
        // pos is the sprite's top-left corner, so a coin spawned there overlaps the player at
        // once.
        Coin.Spawn(Game.Get<Vector2>("pos"));
        Game.Call("UpdateCoin", 0f);
        Assert.Equal(10, Game.Get<int>("score"));
        Assert.False(Coin.Active);
    }

    [SkippableFact]
    public void Umbrella_OpensAtOneHundredPointsAndAbsorbsADrop()
    {
        // 90 plus the 10 for the coin makes 100, the score at which the umbrella is expected to
        // open for 15 seconds.
        Game.Set("score", 90);
        Coin.Spawn(Game.Get<Vector2>("pos"));
        Game.Call("UpdateCoin", 0f);
        Assert.True(Game.Get<bool>("umbrellaActive"));
        Assert.Equal(15f, Game.Get<float>("umbrellaTimer"));

        DropOnThePlayer();
        Assert.False(Drops[0].Active);
        Assert.Equal(3, Lives);
    }

    [SkippableFact]
    public void Drop_HittingThePlayerCostsALife()
    {
        DropOnThePlayer();
        Assert.False(Drops[0].Active);
        Assert.Equal(2, Lives);
    }

    [SkippableFact]
    public void LifeDrop_FallsAtTwoHundredPointsAndGivesALifeBack()
    {
        // A score of 200 with one life lost should release one life drop and move nextLifeScore on
        // to 400.
        Game.Set("score", 200);
        Game.Set("lives", 2);
        Game.Call("UpdateLifeDrops", 0f);
        var lifeDrop = Assert.Single(LifeDrops, l => l.Active);
        Assert.Equal(400, Game.Get<int>("nextLifeScore"));

        lifeDrop.Position = Game.Get<Vector2>("pos");
        Game.Call("UpdateLifeDrops", 0f);
        Assert.False(lifeDrop.Active);
        Assert.Equal(3, Lives);
    }

    [SkippableFact]
    public void Spider_FallsToThePlayersHeightHangsAndClimbs_AndATouchCostsALife()
    {
        // A spawn time of 0 starts a spider on the next step.
        Game.Set("nextSpiderSpawn", 0f);
        Game.Call("UpdateSpiders", 0f);
        Assert.Equal(Game.SpiderState("Falling"), Spider);

        float playerY = Game.Get<Vector2>("pos").Y;
        // The spider starts above the top at x 400 and the player is moved to x 100, so the two
        // cannot touch during the fall.
        Game.Set("spiderPos", new Vector2(400, -32));
        Game.Set("pos", new Vector2(100, playerY));
        // Allows up to 600 frames, ten seconds at 1/60 s, and stops at the first change of state.
        for (int frame = 0; frame < 600 && Spider.Equals(Game.SpiderState("Falling")); frame++)
            Game.Call("UpdateSpiders", 1 / 60f);
        Assert.Equal(Game.SpiderState("Paused"), Spider);
        // The range allows one frame of overshoot, 200/60 pixels, past the player's height.
        Assert.InRange(Game.Get<Vector2>("spiderPos").Y, playerY, playerY + 200 / 60f);
        Game.Call("UpdateSpiders", 1f);
        Assert.Equal(Game.SpiderState("Climbing"), Spider);

        Game.Set("spiderState", Game.SpiderState("Falling"));
        // At the player's x and 20 above, a falling spider touches the player: this costs a life,
        // makes the spider inactive and schedules the next spawn 20 to 40 seconds ahead.
        Game.Set("spiderPos", new Vector2(100, playerY - 20));
        Game.Call("UpdateSpiders", 0f);
        Assert.Equal(Game.SpiderState("Inactive"), Spider);
        Assert.Equal(2, Lives);
        Assert.InRange(Game.Get<float>("nextSpiderSpawn"), 20f, 40f);

        // A touch that takes the last life, falling or hanging, ends the game.
        foreach (var state in new[] { "Falling", "Paused" })
        {
            // isGameOver is reset on each pass, so the hanging state is checked on its own.
            Game.Set("lives", 1);
            Game.Set("isGameOver", false);
            Game.Set("spiderState", Game.SpiderState(state));
            Game.Call("UpdateSpiders", 0f);
            Assert.True(Game.Get<bool>("isGameOver"), state);
        }
    }

    [SkippableFact]
    public void DestroyAll_ClearsDropsWebsAndTheSpiderForFiftyPoints()
    {
        // 60 points pay the 50-point cost and leave 10; the coin and the life drop are set up to
        // show that destroy-all leaves them.
        Game.Set("score", 60);
        Drops[0].Spawn(0);
        Webs[0].Fire(Vector2.Zero, Vector2.One, 0f);
        Game.Set("spiderState", Game.SpiderState("Falling"));
        Coin.Spawn(Vector2.Zero);
        LifeDrops[0].Spawn(0);

        Game.Call("PerformDestroyAll");
        Assert.DoesNotContain(Drops, d => d.Active);
        Assert.DoesNotContain(Webs, w => w.Active);
        Assert.Equal(Game.SpiderState("Inactive"), Spider);
        Assert.Equal(10, Game.Get<int>("score"));
        Assert.True(Coin.Active);
        Assert.True(LifeDrops[0].Active);
    }

    [SkippableFact]
    public void GameOver_ComesWithTheLastLifeAndInitGameRestarts()
    {
        Game.Set("lives", 1);
        Game.Set("score", 30);
        // A web with zero direction fired at the player's centre stays on it, so the hit takes the
        // last life.
        Webs[0].Fire(Game.PlayerCentre, Vector2.Zero, 0f);
        Game.Call("UpdateWebs", 0f);
        Assert.True(Game.Get<bool>("isGameOver"));

        Game.Call("InitGame");
        Assert.False(Game.Get<bool>("isGameOver"));
        Assert.Equal(3, Lives);
        Assert.Equal(0, Game.Get<int>("score"));
    }
}
