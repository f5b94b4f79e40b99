/*
 * Runs a small arcade game on raylib from one static class whose fields hold all game state. Main
 * loads textures and sounds, shows a splash screen, resets state in InitGame, then each frame
 * updates the player, webs, coin, eggs, life drops and spider before drawing. The scene is drawn
 * into a 480x320 render texture, which is then scaled to the 960x640 window. Hits from webs, the
 * spider, or eggs while no umbrella is up cost a life, burst particles and start a fade. Coin
 * score unlocks the umbrella, extra-life pickups and a paid clear-all action. LoadResources must
 * run before ShowSplash and InitGame, which read its textures, and InitGame runs again on every
 * restart.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Raylib_cs;
using System.Numerics;
using System.Linq;


namespace DizzyRaylib
{
    /// <summary>
    /// No instances are made; Main and the update and draw methods share state only through the
    /// static fields below.
    /// </summary>
    internal class Program
    {
        /// <summary>
        /// Scale used by PerformDestroyAll to find an egg's centre for its particle burst; a 20x20
        /// drop texture at 0.5 gives an offset of (5, 5).
        /// </summary>
        public static readonly float dropScale = 0.5f;
        public static readonly float coinScale = 1f;
/// <summary>
/// Four walk frames per direction, indexed by walkFrame 0..3 in DrawPlayer and loaded from files
/// numbered 1 to 4.
/// </summary>
private static Texture2D[] walkLeft = new Texture2D[4];
private static Texture2D[] walkRight = new Texture2D[4];
        /// <summary>
        /// Internal resolution: all positions and collision rectangles use this space, and the
        /// result is upscaled 2x to the window.
        /// </summary>
        public const int screenWidth = 480;
        public const int screenHeight = 320;
        public const float dropSpeedMin = 50f;
        public const float dropSpeedMax = 150f;
        private static Texture2D tlo, dizzyLeft, dizzyRight, dizzyUp, dizzyIdle, splash, dropTex, parasolTex, webTex, coinTex, eggTex;
        /// <summary>
        /// pos is the top-left of the player sprite in internal pixels; only vel.Y is used, in
        /// pixels per frame rather than per second.
        /// </summary>
        private static Vector2 pos, vel;
        /// <summary>
        /// Starting at -12 and adding 1 per frame, a jump rises 11+10+...+1 = 66 px, peaks at frame
        /// 12 and is back on baseY at frame 23, about 0.38 s at 60 FPS.
        /// </summary>
        private const float gravity = 1.0f;
        private const float jumpPower = -12f;
        /// <summary>
        /// Ground line for the player's top edge; landings snap to it, and web and egg hits move
        /// the player back to it.
        /// </summary>
        private static float baseY;
        private static bool facingRight, isJumping;
        /// <summary>
        /// Per-frame values: the player moves 3 px a frame, and each walk image shows for 10
        /// frames, so the 4-frame cycle lasts 40 frames.
        /// </summary>
        private const int walkSpeed = 3, framesPerSprite = 10;
        private static int walkFrame, frameCount;
        private static int idleCount;
        private static bool idleUp;
        private const int idleRate = 15;
        /// <summary>
        /// Chosen in DrawPlayer, but the update methods size every player collision rectangle from
        /// it, so updates use the sprite picked on the previous frame.
        /// </summary>
        private static Texture2D currentPlayerSprite;
        private static Color background;
        private static Music bgMusic;
        private static Sound sfxShot, sfxHit, sfxCoin, sfxDrop, sfxParasol, sfxSpider, sfxDestroy;
        private static float musicVolume = 0.9f;
        /// <summary>
        /// Cycle: Inactive counts down, Falling drops to the player's height, Paused waits 1 s,
        /// Climbing goes back above the screen, then back to Inactive. A hit or PerformDestroyAll
        /// returns it straight to Inactive.
        /// </summary>
        private enum SpiderState { Inactive, Falling, Paused, Climbing }
        private static SpiderState spiderState = SpiderState.Inactive;
        private static Texture2D spiderTex;
        /// <summary>
        /// Seconds left before the next spider while it is Inactive.
        /// </summary>
        private static float nextSpiderSpawn;
        private const float MinSpiderInterval = 20f;
        private const float MaxSpiderInterval = 40f;
        private static Vector2 spiderPos;
        private static float spiderSpeed;
        private static float spiderPauseTimer;
        /// <summary>
        /// Fixed-size pool: InitGame creates the webs, and firing reuses any whose Active flag is
        /// false.
        /// </summary>
        private const int MAX_WEBS = 60;
        public const int webSize = 15;
        private static List<Web> webs;
        /// <summary>
        /// Fixed internal point that every web is fired from.
        /// </summary>
        private static Vector2 spiderWebOrigin = new Vector2(325, 195);
        private static float webTimer, nextWebDelay;
        private static Coin coin;
        private static float coinTimer, nextCoinDelay;
        /// <summary>
        /// Score that next grants the umbrella; it rises by 100 on each grant.
        /// </summary>
        private static int score, nextUmbrellaScore;
        private const int MAX_DROPS = 30;
        private static List<Drop> drops= null;
        private static float dropTimer;
        private static float nextDropDelay;

        /// <summary>
        /// The umbrella absorbs eggs for umbrellaDuration seconds. After that it only fades out
        /// over umbrellaFadeDuration and gives no protection.
        /// </summary>
        private static bool umbrellaActive;
        private static float umbrellaTimer;
        private const float umbrellaDuration = 15f;
        private static float umbrellaFadeTimer;
        private const float umbrellaFadeDuration = 1.0f;
        private const int MAX_LIFE_DROPS = 5;
        /// <summary>
        /// Pool of extra-life pickups; they are built with the dizzyUp texture.
        /// </summary>
        private static List<LifeDrop> lifeDrops = null;
        private static int nextLifeScore;
        /// <summary>
        /// Every hit or destroy burst calls Spawn on these same 20 particle objects.
        /// </summary>
        private const int PARTICLE_COUNT = 20;
        private static List<Particle> particles;
        /// <summary>
        /// After a hit, counts down from 1 s while DrawPlayer lowers the player's alpha in
        /// proportion.
        /// </summary>
        private static float fadeTimer;
        private const float fadeDuration = 1.0f;

        public static Random rnd = new Random();
        /// <summary>
        /// Starts at 3; life pickups never raise it above 3.
        /// </summary>
        private static int lives;
        private static bool isGameOver;
        /// <summary>
        /// Owns the window and audio lifetime. The loop reads input, updates state unless the game
        /// is over, draws into the render texture and scales it to the window.
        /// </summary>
        static void Main()
        {
            // Makes the relative asset paths resolve from the executable's folder, whatever
            // directory the program was started from.
            string baseDir = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location)!;
            if (baseDir is not null)
                Directory.SetCurrentDirectory(baseDir);

            // Window size is exactly twice the internal 480x320 resolution.
            const int desktopW = 960;
            const int desktopH = 640;

            Raylib.InitWindow(desktopW, desktopH, "Dizzy - In The Well V1.9");
            Raylib.InitAudioDevice();
            Raylib.SetMasterVolume(1.0f);
            Raylib.SetTargetFPS(60);
            // All scene drawing goes into this texture first; only the final scaled copy is drawn
            // to the window.
            RenderTexture2D internalTarget = Raylib.LoadRenderTexture(screenWidth, screenHeight);

            // LoadResources has to come first: ShowSplash draws the splash texture, and InitGame
            // reads dizzyIdle.Height and passes textures to the pools.
            LoadResources();
            ShowSplash(internalTarget, desktopW, desktopH);
            InitGame();

            while (!Raylib.WindowShouldClose())
            {
                // Seconds since the last frame; the timers, the coin, the eggs and the spider use
                // it, while walking and jumping move by fixed amounts per frame.
                float dt = Raylib.GetFrameTime();

                // ręczne wywołanie pająka klawiszem E
                if (Raylib.IsKeyPressed(KeyboardKey.E))
                {
                    // Pressing E drops a spider directly above the player at any time, even
                    // mid-cycle, and even on the game-over screen, since this check comes before
                    // the isGameOver branch.
                    spiderPos.X = pos.X;  // X
                    spiderPos.Y = -spiderTex.Height;         // Y – nad ekranem
                    spiderSpeed = rnd.Next(100, 200);     // losowa prędkość spadania
                    spiderState = SpiderState.Falling;        // od razu zaczyna spadać ignorując paused i clibing

                    Raylib.PlaySound(sfxSpider);   // dźwięk spadającego pająka
                }
                        // raylib music streams must be refilled each frame or playback stalls.
                        Raylib.UpdateMusicStream(bgMusic);

                // While game over, nothing updates; Space goes back to the splash loop and then
                // InitGame rebuilds all state.
                if (isGameOver)
                {
                    if (Raylib.IsKeyPressed(KeyboardKey.Space))
                    {
                        ShowSplash(internalTarget, desktopW, desktopH);
                        InitGame();
                    }
                }
                else
                {
                    // Clearing costs 50 points, so requiring 50 first keeps the score from going
                    // negative this way.
                    if (score >= 50 && Raylib.IsKeyPressed(KeyboardKey.Up))
                    {
                        PerformDestroyAll();
                    }

                    // The player moves before the hazards update, so their collision tests use
                    // this frame's position.
                    UpdatePlayer(dt);
                    UpdateWebs(dt);
                    UpdateCoin(dt);
                    UpdateDrops(dt);
                    UpdateLifeDrops(dt);
                    UpdateSpiders(dt);
                    // When the active time runs out, the fade timer starts; from then on eggs hit
                    // normally even though the umbrella is still drawn.
                    if (umbrellaActive)
                    {
                        umbrellaTimer -= dt;
                        if (umbrellaTimer <= 0)
                        {
                            umbrellaActive = false;
                            umbrellaFadeTimer = umbrellaFadeDuration;
                        }
                    }
                    else
                    {
                        if (umbrellaFadeTimer > 0)
                            umbrellaFadeTimer = Math.Max(0, umbrellaFadeTimer - dt);
                    }
                    // Counts the hit fade down to zero; DrawPlayer then switches back to full
                    // alpha.
                    if (fadeTimer > 0)
                    {
                        fadeTimer = Math.Max(0, fadeTimer - dt);
                    }
                }

                // Drawing into the render texture keeps every coordinate in the 480x320 space.
                Raylib.BeginTextureMode(internalTarget);
                DrawScene();
                Raylib.EndTextureMode();

                Raylib.BeginDrawing();
                Raylib.ClearBackground(Color.Black);
                // A negative source height flips the image vertically, since raylib render
                // textures are stored upside down.
                Rectangle src = new(0, 0, screenWidth, -screenHeight);
                Rectangle dst = new(0, 0, desktopW, desktopH);

                // Stretches 480x320 onto 960x640, a factor of 2 on each axis.
                Raylib.DrawTexturePro(
                    internalTarget.Texture,
                    src,
                    dst,
                    Vector2.Zero,
                    0,
                    Color.White);
                Raylib.EndDrawing();
            }

            // Sounds and music are released before CloseAudioDevice, and textures before
            // CloseWindow ends the graphics context.
            Raylib.UnloadRenderTexture(internalTarget);

            // unload sounds
            Raylib.UnloadSound(sfxShot);
            Raylib.UnloadSound(sfxHit);
            Raylib.UnloadSound(sfxCoin);
            Raylib.UnloadSound(sfxDrop);
            Raylib.UnloadSound(sfxParasol);
            Raylib.UnloadSound(sfxSpider);
            Raylib.UnloadSound(sfxDestroy);


            Raylib.UnloadMusicStream(bgMusic);
            Raylib.CloseAudioDevice();

            UnloadTextures();
            Raylib.CloseWindow();
        }
        /// <summary>
        /// Loads every texture and sound by relative path and starts the background music.
        /// </summary>
        private static void LoadResources()
        {
            tlo = Raylib.LoadTexture("gfx_extracted/tlo.png");
            dizzyLeft = Raylib.LoadTexture("gfx_extracted/dizzy_bok_lewy.png");
            dizzyRight = Raylib.LoadTexture("gfx_extracted/dizzy_bok_prawy.png");
            dizzyUp = Raylib.LoadTexture("gfx_extracted/dizzy_up.png");
            dizzyIdle = Raylib.LoadTexture("gfx_extracted/dizzy_down.png");
            splash = Raylib.LoadTexture("gfx_extracted/plansza.png");
            dropTex = Raylib.LoadTexture("gfx_extracted/drop.png");
            parasolTex = Raylib.LoadTexture("gfx_extracted/parasol.png");
            for (int i = 0; i < 4; i++)
            {
                walkLeft[i] = Raylib.LoadTexture($"gfx_extracted/dizzy_bok_lewy_krok{i + 1}.png");
                walkRight[i] = Raylib.LoadTexture($"gfx_extracted/dizzy_bok_prawy_krok{i + 1}.png");
            }

            bgMusic = Raylib.LoadMusicStream("sounds/music.wav");
            Raylib.SetMusicVolume(bgMusic, musicVolume);
            Raylib.PlayMusicStream(bgMusic);

            webTex = Raylib.LoadTexture("gfx_extracted/web.png");
            coinTex = Raylib.LoadTexture("gfx_extracted/coin.png");
            eggTex = Raylib.LoadTexture("gfx_extracted/egg.png");

            sfxShot = Raylib.LoadSound("sounds/shot.wav");
            sfxHit = Raylib.LoadSound("sounds/hit.wav");
            sfxCoin = Raylib.LoadSound("sounds/coin.wav");
            sfxDrop = Raylib.LoadSound("sounds/drop.wav");
            sfxParasol = Raylib.LoadSound("sounds/parasol.wav");
            spiderTex = Raylib.LoadTexture("gfx_extracted/spider.png");
            sfxSpider = Raylib.LoadSound("sounds/spider.wav");
            sfxDestroy = Raylib.LoadSound("sounds/destroy.wav");
        }

        /// <summary>
        /// Blocks in its own frame loop until Space is pressed or the window is asked to close; in
        /// the latter case the main loop also exits at once.
        /// </summary>
        private static void ShowSplash(RenderTexture2D target, int w, int h)
        {
            while (!Raylib.WindowShouldClose())
            {
                Raylib.BeginDrawing();
                Raylib.ClearBackground(Color.Black);

                Rectangle src = new Rectangle(0, 0, screenWidth, screenHeight);
                Rectangle dst = new Rectangle(0, 0, w, h);
                Raylib.DrawTexturePro(splash, src, dst, Vector2.Zero, 0f, Color.White);

                // With a 960-wide, 640-high window this places the text at x = 480 - 450 = 30 and
                // y = 580.
                Raylib.DrawText("PRESS SPACE TO START", w / 2 - 450, h - 60, 40, Color.White);

                Raylib.EndDrawing();

                if (Raylib.IsKeyPressed(KeyboardKey.Space))
                    break;
            }
        }

        /// <summary>
        /// Resets every piece of game state and builds new pools, so a restart needs no cleanup of
        /// the previous game's objects.
        /// </summary>
        private static void InitGame()
        {

            // Rewinding before playing makes each new game start the music from the beginning.
            Raylib.SeekMusicStream(bgMusic, 0f);  // przewinięcie do początku
            Raylib.PlayMusicStream(bgMusic);      // ponowne odtworzenie  


            // Places the idle sprite with its bottom 10 px above the internal bottom edge; a
            // 32-px-tall sprite gives y = 320 - 32 - 10 = 278.
            pos = new Vector2(200, screenHeight - dizzyIdle.Height - 10);
            vel = Vector2.Zero;
            baseY = pos.Y;
            facingRight = true;
            isJumping = false;
            walkFrame = frameCount = idleCount = 0;
            idleUp = true;
            currentPlayerSprite = dizzyIdle;

            background = new Color(0xf5, 0xf5, 0xf5, 0xFF); // = KOLOR TŁA JASNOSZARY

            webs = new List<Web>();
            for (int i = 0; i < MAX_WEBS; i++)
                webs.Add(new Web(webTex));
            // NextSingle is in [0, 1), so the first web comes after 1 to 3 seconds.
            webTimer = 0; nextWebDelay = rnd.NextSingle() * 2f + 1f;

            // Upper bound is exclusive: 20 to 40 seconds.
            nextSpiderSpawn = rnd.Next(20, 41);
            spiderState = SpiderState.Inactive;

            // inicjalizacja monet
            coin = new Coin(coinTex);
            coinTimer = 0f;
            // Integer seconds: 1, 2 or 3.
            nextCoinDelay = rnd.Next(1, 4); // 1–3 sekundy

            score = 0;
            nextUmbrellaScore = 100;

            //jajona
            drops = new List<Drop>();
            for (int i = 0; i < MAX_DROPS; i++)
                drops.Add(new Drop(dropTex));
            dropTimer = 0f;
            nextDropDelay = rnd.NextSingle() * 2f + 0.5f; // 0.5–2.5 s
            //koniec jajona

            // Inicjalizacja kropel życia
            lifeDrops = new List<LifeDrop>();
            for (int i = 0; i < MAX_LIFE_DROPS; i++)
                lifeDrops.Add(new LifeDrop(dizzyUp));

            nextLifeScore = 200;


            particles = new List<Particle>();
            for (int i = 0; i < PARTICLE_COUNT; i++)
                particles.Add(new Particle());

            fadeTimer = 0f;
            // Clears the game-over flag and the umbrella, but not umbrellaTimer or
            // umbrellaFadeTimer.
            lives = 3;
            isGameOver = false;
            umbrellaActive = false;
        }

        /// <summary>
        /// Left wins if both arrows are held. Horizontal position is clamped to the screen, and a
        /// jump can start only from the ground.
        /// </summary>
        private static void UpdatePlayer(float dt)
        {
            bool left = Raylib.IsKeyDown(KeyboardKey.Left);
            bool right = Raylib.IsKeyDown(KeyboardKey.Right);
            if (left)
            {
                pos.X = Math.Max(0, pos.X - walkSpeed);
                facingRight = false;
            }
            else if (right)
            {
                // Clamps using the current sprite width, so the right edge depends on which image
                // was drawn last.
                pos.X = Math.Min(screenWidth - currentPlayerSprite.Width, pos.X + walkSpeed);
                facingRight = true;
            }

            // IsKeyPressed fires once per press, and the isJumping check blocks a second jump in
            // mid-air.
            if (Raylib.IsKeyPressed(KeyboardKey.Space) && !isJumping)
            {
                vel.Y = jumpPower;
                isJumping = true;
            }

            if (isJumping)
            {
                vel.Y += gravity;
                pos.Y += vel.Y;
                // Snapping to baseY removes any overshoot from the last velocity step.
                if (pos.Y >= baseY)
                {
                    pos.Y = baseY;
                    vel.Y = 0;
                    isJumping = false;
                }
            }
        }

        /// <summary>
        /// Fires webs on a random timer, advances them, and checks them against the player. A hit
        /// costs a life and clears the board; afterwards the particles are updated here once per
        /// frame, whether or not there was a hit.
        /// </summary>
        private static void UpdateWebs(float dt)
        {
            webTimer += dt;
            if (webTimer >= nextWebDelay)
            {
                webTimer = 0;

                // ustal ile kulek wylatuje zależnie od score
                // score<100: 1, 100<=score<200: 1-3, score>=200: 1-5
                int spawnCount;
                // Number of webs per shot grows with score: 1 below 100, 1–3 from 100, 1–5 from
                // 200.
                if (score < 100)
                {
                    spawnCount = 1;
                }
                else if (score < 200)
                {
                    spawnCount = rnd.Next(1, 4);   // 1, 2 lub 3
                }
                else
                    spawnCount = rnd.Next(1, 6);
                // 2. wypuszczamy odpowiednią liczbę kulek
                for (int i = 0; i < spawnCount; i++)
                {
                    // Takes the first web with Active false. Each web is aimed at the player's
                    // centre at the moment it is fired.
                    var w = webs.Find(w => !w.Active);
                    w.Fire(spiderWebOrigin,
                           pos + new Vector2(currentPlayerSprite.Width / 2f, currentPlayerSprite.Height / 2f),
                           0f
                    );
                    Raylib.PlaySound(sfxShot); // odtwarzasz dźwięk za każdym razem
                }

                // 3. losujemy opóźnienie do następnego „strzału”
                nextWebDelay = rnd.NextSingle() * 2f + 1f;
            }

            // All webs are advanced before any collision test, so the test sees this frame's
            // positions.
            foreach (var w in webs) w.Update(dt);

            foreach (var w in webs)
            {
                // The player hitbox is inset 5 px on each side; a 32x32 sprite gives a 22x22 box.
                // The web counts only if its single Position point lies inside.
                if (!w.Active) continue;

                // przygotuj prostokąt Dizzy’ego
                Rectangle dizzyRect = new Rectangle((int)pos.X + 5, (int)pos.Y + 5, currentPlayerSprite.Width - 10, currentPlayerSprite.Height - 10);

                // sprawdź kolizję punktu-prostokąta
                if (Raylib.CheckCollisionPointRec(w.Position, dizzyRect))
                {
                    // rozpryskanie cząstek
                    Raylib.PlaySound(sfxHit);
                    // The web is consumed first, and the burst starts from the player's centre.
                    w.Active = false;
                    for (int i = 0; i < PARTICLE_COUNT; i++)
                        particles[i].Spawn(pos + new Vector2(currentPlayerSprite.Width / 2f, currentPlayerSprite.Height / 2f));

                    // start migania
                    fadeTimer = fadeDuration;
                    // At zero lives the loop stops at once and leaves the board as it is.
                    // Otherwise all webs and the coin are cleared and the player is put back on
                    // the ground line.
                    lives--;
                    if (lives <= 0)
                    {
                        isGameOver = true;
                        break;
                    }
                    // reset pajeczyn i wspolrzednych pająka 
                    webs.ForEach(x => x.Active = false);
                    coin.Active = false;
                    pos.Y = baseY;
                    // Stops after the first hit, so one frame costs at most one life from webs.
                    break;
                }
            }

            // aktualizacja cząstek
            particles.ForEach(p => p.Update(dt));
        }

        /// <summary>
        /// The single coin is either checked for pickup while active or counted toward its next
        /// spawn. Both the pickup and the spawn reset the timer, and coin.Update runs every frame
        /// whether or not the coin is active.
        /// </summary>
        private static void UpdateCoin(float dt)
        {
            // timer spawnu
            coinTimer += dt;

            // Unlike the web test, this uses the full sprite rectangle and a rectangle-rectangle
            // overlap.
            if (coin.Active)
            {
                // prostokąt postaci (Dizzy)
                Rectangle playerRect = new Rectangle(
                    (int)pos.X,
                    (int)pos.Y,
                    currentPlayerSprite.Width,
                    currentPlayerSprite.Height
                );

                // prostokąt monety
                Rectangle coinRect = new Rectangle(
                    (int)coin.Position.X,
                    (int)coin.Position.Y,
                    coin.Width,
                    coin.Height
                );

                if (Raylib.CheckCollisionRecs(playerRect, coinRect))
                {
                    Raylib.PlaySound(sfxCoin);
                    // Each coin is worth 10, so the umbrella comes every 10 coins unless
                    // PerformDestroyAll has lowered the score.
                    score += 10;
                    coin.Active = false;
                    // resetuj timer tutaj, zaraz po zebraniu
                    coinTimer = 0f;
                    nextCoinDelay = rnd.Next(1, 4); // nowy losowy delay (1–3 s)

                    // For example, going from 90 to 100 grants 15 s of umbrella and moves the
                    // threshold to 200; a grant while the umbrella is already active just restarts
                    // its timer.
                    if (score >= nextUmbrellaScore)
                    {
                        umbrellaActive = true;
                        umbrellaTimer = umbrellaDuration;
                        nextUmbrellaScore += 100;
                    }
                }
            }
            else if (coinTimer >= nextCoinDelay)
            {
                // pora spawnąć nową monetę
                coinTimer = 0f;
                nextCoinDelay = rnd.Next(1, 4);
                // x runs from 0 to screenWidth - coin.Width - 1, so the coin always fits across
                // the screen.
                coin.Spawn(new Vector2(
                    rnd.Next(0, screenWidth - coin.Width),
                    -coin.Height    // zaczyna spadać od górnej krawędzi
                ));
            }

            // aktualizacja fizyki monety
            coin.Update(dt);
        }
        //-------------------------------- ZACZUNB JAJKA ------------------------------

        private static void UpdateDrops(float dt)
        {
            // Spawns one egg per 0.5–2.5 s and tests each active egg against the player. The
            // umbrella simply absorbs an egg; otherwise the egg costs a life.
            dropTimer += dt;
            if (dropTimer >= nextDropDelay)
            {
                dropTimer = 0;
                nextDropDelay = rnd.NextSingle() * 2f + 0.5f;
                // Reuses the first inactive pooled drop.
                var d = drops.Find(x => !x.Active);
                // Any x from 0 to 479.
                d.Spawn(rnd.Next(0, screenWidth));
                Raylib.PlaySound(sfxDrop);
            }

            // Each drop is updated before its test, so the collision uses this frame's position.
            foreach (var d in drops)
            {
                d.Update(dt);
                if (d.Active)
                {
                    var dizzyRect = new Rectangle((int)pos.X, (int)pos.Y, currentPlayerSprite.Width, currentPlayerSprite.Height);
                    // Only the drop's Position point is tested, against the full, uninset player
                    // rectangle.
                    if (Raylib.CheckCollisionPointRec(d.Position, dizzyRect))
                    {
                        // jeśli parasol aktywny - kolizja bez efektów
                        if (umbrellaActive)
                        {
                            // With the umbrella up, the egg is removed and no life or fade is
                            // lost.
                            Raylib.PlaySound(sfxParasol);
                            d.Active = false;
                        }
                        else
                        {
                            // jeśli brak parasola -> normalne trafienie + śmierć
                            Raylib.PlaySound(sfxHit);
                            d.Active = false;
                            // Same burst, fade and life loss as a web hit, centred on the player.
                            particles.ForEach(p => p.Spawn(pos + new Vector2(currentPlayerSprite.Width / 2f, currentPlayerSprite.Height / 2f)));
                            fadeTimer = fadeDuration;
                            lives--;
                            if (lives <= 0)
                            {
                                isGameOver = true;
                            }
                            else
                            {
                                // tylko reset spawnu pajeczyny i jajona
                                webs.ForEach(w => w.Active = false);
                                // Together with the web reset above, this clears webs and the coin
                                // and grounds the player. Other eggs keep falling.
                                coin.Active = false;
                                pos.Y = baseY;
                            }
                        }
                    }
                }
            }
        }
        //-------------------------------- KONIEC JAJKA ------------------------------
        //--------------------------------- ZACZĘCIE KROPLI ŻYCIA
        private static void UpdateLifeDrops(float dt)
        {
            // spawn
            if (score >= nextLifeScore && lives < 3)
            {
                // The threshold moves only when lives are below 3. With score 250 and 3 lives
                // nothing spawns, but right after a hit drops lives to 2, a pickup spawns and the
                // threshold becomes 400.
                nextLifeScore += 200;
                var drop = lifeDrops.Find(l => !l.Active);
                // If all five pickups are active, nothing spawns, but the threshold has still
                // advanced.
                drop?.Spawn(rnd.Next(0, screenWidth));
            }
            foreach (var d in lifeDrops)
            {
                d.Update(dt);
                if (d.Active)
                {
                    var playerRect = new Rectangle((int)pos.X, (int)pos.Y, currentPlayerSprite.Width, currentPlayerSprite.Height);
                    // The pickup's box uses the current player sprite's size rather than a texture
                    // of its own.
                    var dropRect = new Rectangle((int)d.Position.X, (int)d.Position.Y, currentPlayerSprite.Width, currentPlayerSprite.Height);
                    if (Raylib.CheckCollisionRecs(playerRect, dropRect))
                    {
                        d.Active = false;
                        // Capped at 3 in case a second pickup is collected.
                        lives = Math.Min(3, lives + 1);
                        Raylib.PlaySound(sfxCoin);   // dźwięk podniesienia życia
                    }
                }
            }

        }
        //--------------------------------- KONIEC KROPLI ŻYCIA

        //--------------------------------- ZACZĘCIE PAJĄKA NIEPROSZONEGO

        private static void UpdateSpiders(float dt)
        {
            // Runs one step of the spider state machine. Afterwards it also tests contact while
            // the spider is paused or climbing; Falling has its own test inside its case.
            switch (spiderState)
            {
                case SpiderState.Inactive:
                    nextSpiderSpawn -= dt;
                    if (nextSpiderSpawn <= 0f)
                    {
                        // Random x from 0 to screenWidth - spiderTex.Width - 1; y starts fully
                        // above the screen.
                        spiderPos.X = rnd.Next(0, screenWidth - spiderTex.Width);
                        spiderPos.Y = -spiderTex.Height;
                        // Integer speed from 100 to 199 px per second, used for both the descent
                        // and the climb.
                        spiderSpeed = rnd.Next(100, 200);
                        spiderState = SpiderState.Falling;
                        Raylib.PlaySound(sfxSpider);   // dźwięk spadającego pająka
                    }
                    break;

                case SpiderState.Falling:
                    spiderPos.Y += spiderSpeed * dt;
                    // Stops once the spider's top edge reaches the player's top edge.
                    if (spiderPos.Y >= pos.Y)
                    {
                        spiderState = SpiderState.Paused;
                        spiderPauseTimer = 1f;
                    }
                    // początek trafienia pajaka dizzy
                    {
                        // Contact test while falling, which also covers the frame on which the
                        // spider switches to Paused.
                        Rectangle spiderRect = new Rectangle(
                            (int)spiderPos.X,
                            (int)spiderPos.Y,
                            spiderTex.Width,
                            spiderTex.Height
                        );
                        Rectangle playerRect = new Rectangle(
                            (int)pos.X,
                            (int)pos.Y,
                            currentPlayerSprite.Width,
                            currentPlayerSprite.Height
                        );

                        // A spider hit removes the spider but, unlike web and egg hits, does not
                        // clear webs or the coin or move the player.
                        if (Raylib.CheckCollisionRecs(spiderRect, playerRect))
                        {
                            spiderState = SpiderState.Inactive;
                            // Exclusive bound: 20 to 39 seconds.
                            nextSpiderSpawn = rnd.Next(20, 40);
                            // Clamped so lives cannot go below zero.
                            lives = Math.Max(0, lives - 1);
                            if (lives <= 0)
                                isGameOver = true;


                            Raylib.PlaySound(sfxHit);
                            for (int i = 0; i < PARTICLE_COUNT; i++)
                                particles[i].Spawn(pos +
                                    new Vector2(currentPlayerSprite.Width / 2f, currentPlayerSprite.Height / 2f));
                            fadeTimer = fadeDuration;
                        }
                    }
                    // koniec trafienia pajaka dizzy
                    break;
                case SpiderState.Paused:
                    // The spider hangs for 1 second before climbing.
                    spiderPauseTimer -= dt;
                    if (spiderPauseTimer <= 0f)
                    {
                        spiderState = SpiderState.Climbing;
                    }
                    break;

                case SpiderState.Climbing:
                    // Climbs at its falling speed and becomes Inactive only once it is fully above
                    // the top edge.
                    spiderPos.Y -= spiderSpeed * dt;
                    if (spiderPos.Y <= -spiderTex.Height)
                    {
                        spiderState = SpiderState.Inactive;
                        nextSpiderSpawn = rnd.Next(20, 40);
                    }
                    break;
            }

            // If the falling test already hit, the state is Inactive, so one contact never costs
            // two lives in the same frame.
            if (spiderState == SpiderState.Paused || spiderState == SpiderState.Climbing)
            {
                // A) Przygotuj prostokąt pająka
                Rectangle spiderRect = new Rectangle(
                    (int)spiderPos.X,
                    (int)spiderPos.Y,
                    spiderTex.Width,
                    spiderTex.Height
                );

                // B) Przygotuj prostokąt gracza
                Rectangle playerRect = new Rectangle(
                    (int)pos.X,
                    (int)pos.Y,
                    currentPlayerSprite.Width,
                    currentPlayerSprite.Height
                );

                // C) Test kolizji prostokąt–prostokąt
                if (Raylib.CheckCollisionRecs(spiderRect, playerRect))
                {
                    // D) Po kolizji:
                    //    - wyłącz pająka i ustaw kolejny nextSpiderSpawn:
                    spiderState = SpiderState.Inactive;
                    // Exclusive bound: 20 to 40 seconds.
                    nextSpiderSpawn = rnd.Next(20, 41);

                    lives = Math.Max(0, lives - 1);
                    if (lives <= 0)
                        isGameOver = true;

                    //    - odtwórz dźwięk trafienia
                    Raylib.PlaySound(sfxHit);

                    //    - zrób rozpad cząstek i fade
                    for (int i = 0; i < PARTICLE_COUNT; i++)
                        particles[i].Spawn(pos +
                            new Vector2(currentPlayerSprite.Width / 2f, currentPlayerSprite.Height / 2f));
                    fadeTimer = fadeDuration;
                }
            }

        }

        /// <summary>
        /// A spider is drawn in any state except Inactive.
        /// </summary>
        private static void DrawSpiders()
        {
            if (spiderState != SpiderState.Inactive)
            {
                Raylib.DrawTexture(spiderTex, (int)spiderPos.X, (int)spiderPos.Y, Color.White);
            }
        }

        //--------------------------------- KONIEC PAJĄKA NIEPROSZONEGO
        private static void DrawScene()
        {
            // Everything is drawn in internal coordinates, in order, so later items appear on top.
            Raylib.ClearBackground(background);
            // 1) tło
            Raylib.DrawTexture(tlo, 0, 0, Color.White);

            // The game-over screen shows only the background and the two lines of text.
            if (isGameOver)
            {
                // rysuj tylko „Game Over” i komunikat powrotu:
                Raylib.DrawText("GAME OVER",
                   140, 140, 30,
                    Color.Red);
                Raylib.DrawText("PRESS SPACE TO RESTART",
                    90, 180, 20,
                    Color.White);
            }
            else
            {
                // 2) gracz
                DrawPlayer();
                // umbrellaAlpha dla rysowania parasola:
                float umbrellaAlpha = umbrellaActive
                    ? 255f
                    : (umbrellaFadeTimer / umbrellaFadeDuration) * 255f;

                // rysowanie parasola za gracżem:
                if (umbrellaAlpha > 0)
                {
                    // Alpha is 255 while the umbrella is active and then falls linearly: with 0.25
                    // s of fade left, 0.25 / 1 * 255 = 63.75, which becomes 63. The umbrella's top
                    // sits half its height above the player's top.
                    Raylib.DrawTexturePro(
                        parasolTex,
                        new Rectangle(0, 0, parasolTex.Width, parasolTex.Height),
                        new Rectangle(pos.X, pos.Y - (parasolTex.Height )/ 2f, parasolTex.Width, parasolTex.Height),
                        Vector2.Zero,
                        0f,
                        new Color(255, 255, 255, (int)umbrellaAlpha)
                    );
                }
                // 3) pajęczyny
                webs.ForEach(w => { if (w.Active) w.Draw(); });

                //monety
                if (coin.Active)
                    coin.Draw();
                // Only active pool entries are drawn.
                drops.ForEach(d => { if (d.Active) d.Draw(); });
                // Rysowanie kropli życia
                lifeDrops.ForEach(ld => { if (ld.Active) ld.Draw(); });

                DrawSpiders();
                // Particles come last, above the spider and pickups.
                particles.ForEach(p => p.Draw());

                // 5) UI
                Raylib.DrawText($"Score:{score}", 370, 10, 20, new Color(0, 100, 0, 255));
                // One egg-shaped ellipse per life, 20 px apart; 3 lives give centres at x = 20, 40
                // and 60.
                for (int i = 0; i < lives; i++)
                {
                    // środek kółka:
                    int cx = 20 + i * 20;
                    int cy = 20;
                    // A filled white ellipse plus a grey outline of the same size.
                    Raylib.DrawEllipse(cx, cy, 6, 8, Color.White);

                    // linie szkieletu:
                    Raylib.DrawEllipseLines(cx, cy, 6, 8, new Color(80, 80,80,255));
                }
            }
        }

        /// <summary>
        /// Picks the sprite and advances the animation counters once per drawn frame, then draws
        /// the player with the hit-fade alpha. The sprite it picks is what the next frame's
        /// collision tests use.
        /// </summary>
        private static void DrawPlayer()
        {
            // A jump overrides both the walk and idle animations.
            if (isJumping)
                currentPlayerSprite = dizzyUp;
            // 2) animacja chodu
            else if (Raylib.IsKeyDown(KeyboardKey.Left) ||
                      Raylib.IsKeyDown(KeyboardKey.Right))
            {
                // The walk image changes every 10 frames and wraps through the 4 frames.
                frameCount = (frameCount + 1) % framesPerSprite;
                if (frameCount == 0)
                    walkFrame = (walkFrame + 1) % 4;
                currentPlayerSprite = facingRight
                    ? walkRight[walkFrame]
                    : walkLeft[walkFrame];
            }
            // 3) animacja stania (idle)
            else
            {
                // Every 15 frames the idle pose swaps between dizzyUp and dizzyIdle.
                idleCount = (idleCount + 1) % idleRate;
                if (idleCount == 0)
                    idleUp = !idleUp;
                currentPlayerSprite = idleUp ? dizzyUp : dizzyIdle;
            }
            //-------------------------

            byte alpha = (fadeTimer > 0) ?
                (byte)((fadeTimer / fadeDuration) * 255) : (byte)255;

            // During the fade, alpha is fadeTimer / fadeDuration * 255; 0.4 s left gives 102. When
            // the timer reaches 0, alpha returns to 255.
            Raylib.DrawTexture(
                currentPlayerSprite,
                (int)pos.X,
                (int)pos.Y,
                new Color(255, 255, 255, (int)alpha)
            );

        }

        /// <summary>
        /// Releases the textures loaded in LoadResources, including every walk frame.
        /// </summary>
        private static void UnloadTextures()
        {
            Raylib.UnloadTexture(tlo);
            Raylib.UnloadTexture(dizzyLeft);
            Raylib.UnloadTexture(dizzyRight);
            Raylib.UnloadTexture(dizzyUp);
            Raylib.UnloadTexture(dizzyIdle);
            foreach (var tex in walkLeft) Raylib.UnloadTexture(tex);
            foreach (var tex in walkRight) Raylib.UnloadTexture(tex);
            Raylib.UnloadTexture(webTex);
            Raylib.UnloadTexture(coinTex);
            Raylib.UnloadTexture(eggTex);
            Raylib.UnloadTexture(dropTex);
            Raylib.UnloadTexture(parasolTex);
            Raylib.UnloadTexture(spiderTex);
            Raylib.UnloadTexture(splash);

        }

        /// <summary>
        /// Bursts particles at and deactivates every active egg and web and any spider that is not
        /// Inactive, then takes 50 points off the score. Each burst reuses the same 20 particles,
        /// so later bursts call Spawn on objects just spawned for earlier ones.
        /// </summary>
        private static void PerformDestroyAll()
        {
            // 1) odtwarzasz sample “destroy”
            Raylib.PlaySound(sfxDestroy);

            // 2) JAJKO (Drop) Destruct-o-Ray: wyczyść wszystkie aktywne drops
            foreach (var d in drops.Where(x => x.Active))
            {
                // Centres the burst on the egg using the drop texture size scaled by dropScale.
                for (int i = 0; i < PARTICLE_COUNT; i++)
                    particles[i].Spawn(d.Position
                        + new Vector2(dropTex.Width * dropScale / 2,
                                      dropTex.Height * dropScale/ 2));
                d.Active = false;
            }

            // 3) Pajęczyny: wyczyść aktywne web’y
            foreach (var w in webs.Where(x => x.Active))
            {
                // Webs burst at their Position point.
                for (int i = 0; i < PARTICLE_COUNT; i++)
                    particles[i].Spawn(w.Position);
                w.Active = false;
            }

            // 4) Nieproszony pająk: jeśli w ruchu, natychmiast go „zabij”
            if (spiderState != SpiderState.Inactive)
            {
                // A spider in any state other than Inactive is removed and its 20–40 s countdown
                // restarts.
                for (int i = 0; i < PARTICLE_COUNT; i++)
                    particles[i].Spawn(spiderPos
                        + new Vector2(spiderTex.Width / 2f,
                                      spiderTex.Height / 2f));
                spiderState = SpiderState.Inactive;
                nextSpiderSpawn = rnd.Next(20, 41);
            }

            // 5) Koszt 50 punktów za użycie destroyAll
            score -= 50;
        }

}
}
