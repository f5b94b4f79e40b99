/*
 * Checks Coin, Drop and Web on their own. Each is built with a Texture2D that holds only a width
 * and height, so no window or native library is needed. Each test calls Spawn or Fire and then
 * steps Update in half-second steps.
 */
using System.Numerics;
using Raylib_cs;
using Xunit;

/// <summary>Rules of the small classes; they need no native raylib and run on every machine.</summary>
public class SmallClassTests
{
    [Fact]
    public void Coin_FallsAtItsSpawnSpeedAndGoesInactivePastTheBottom()
    {
        var coin = new Coin(new Texture2D { Width = 16, Height = 16 });
        coin.Spawn(new Vector2(40, 0));
        coin.Update(0.5f);
        float firstHalf = coin.Position.Y;
        // The spawn speed is only bounded here, at 50 to 150 per second; the second half-second
        // must double the distance, which shows the speed is constant.
        Assert.InRange(firstHalf, 25f, 75f);
        coin.Update(0.5f);
        Assert.Equal(2 * firstHalf, coin.Position.Y, 3);
        Assert.Equal(40f, coin.Position.X);
        while (coin.Position.Y <= 320f) { Assert.True(coin.Active); coin.Update(0.5f); }
        Assert.False(coin.Active);
    }

    [Fact]
    public void Drop_SpawnsOneScaledHeightAboveTheTop()
    {
        var drop = new Drop(new Texture2D { Width = 32, Height = 32 });
        drop.Spawn(120);
        // For a 32-pixel texture, the Y of -16 is the "scaled height" in the test name.
        Assert.Equal(new Vector2(120, -16), drop.Position);
        Assert.True(drop.Active);
    }

    [Fact]
    public void Web_MovesTowardsItsTargetAndGoesInactiveOffTheScreen()
    {
        var web = new Web(new Texture2D());
        web.Fire(new Vector2(100, 100), new Vector2(130, 140), 0f);
        web.Update(0.5f);
        // The direction (30, 40) has length 50; the step of (33, 44) has length 55 in half a
        // second, which is 110 pixels per second.
        Assert.Equal(new Vector2(133, 144), web.Position);
        while (web.Position.Y <= 370f) { Assert.True(web.Active); web.Update(0.5f); }
        Assert.False(web.Active);
    }
}
