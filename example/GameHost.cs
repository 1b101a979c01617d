using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the host's part of the game: builds the scene with the game's scripts and fills their
/// fields as the inspector would, then takes commands (press, click, wait) and shows the screen as
/// text.
/// </summary>
public class GameHost
{
    public GameManagerScript manager;
    public ButtonScript buttons;
    public PlayerScript player;
    public ScrollingBoardScript board;
    public readonly List<TileScript> tiles = new List<TileScript>();
    public readonly List<EnemyScript> enemies = new List<EnemyScript>();

    const float FrameTime = 1f / 30f;
    static readonly string[] EnemyNames = { "", "Black Pawn", "Black Bishop", "Black Knight", "Black Rook", "Black King", "Black Queen" };

    /// <summary>
    /// Builds the scene in the order its Awake calls must run, then loads it.
    /// </summary>
    public GameHost(int seed)
    {
        Engine.Clear();
        // Seeded before anything is built, so the Random.Range draws made while loading and
        // playing repeat for the same seed.
        UnityEngine.Random.InitState(seed);

        // Templates sit under this inactive object so they never wake. Copies made from them are
        // placed at the root and come up active.
        GameObject prefabs = Child("Prefabs", null, false);
        // The box is 0.05 high, under 0.5, so Trigger leaves it centred on the tile.
        GameObject threatTile = Trigger(Child("Threat Tile", prefabs), new Vector3(0.9f, 0.05f, 0.9f));
        threatTile.AddComponent<ThreatTileScript>();

        GameObject gm = new GameObject("GameManager");
        gm.AddComponent<GooglePlayGamesScript>();
        manager = gm.AddComponent<GameManagerScript>();
        manager.classicPlay = true;
        manager.audioSource = gm.AddComponent<AudioSource>();
        manager.mainmenuMusic = new AudioClip { name = "Main Menu Music" };
        manager.gameplayMusic = new AudioClip { name = "Gameplay Music" };
        // Main menu music plays from the start. Screen reports the current clip by its name.
        manager.audioSource.clip = manager.mainmenuMusic;
        manager.audioSource.Play();
        manager.s1 = new Sprite { name = "Sound On" };
        manager.s2 = new Sprite { name = "Sound Off" };
        ButtonScript2 fade = gm.AddComponent<ButtonScript2>();

        GameObject canvas = new GameObject("Canvas");
        buttons = canvas.AddComponent<ButtonScript>();
        manager.buttonScript = buttons;
        buttons.mainMenu = Child("Main Menu", canvas);
        buttons.boardSelection = Child("Board Selection", canvas, false);
        buttons.gameScreen = Child("Game Screen", canvas, false);
        buttons.gameOverScreen = Child("Game Over Screen", canvas, false);
        buttons.pauseScreen = Child("Pause Screen", canvas, false);
        buttons.currentCoinsText = Add<Text>("Coins", buttons.boardSelection);
        buttons.timerText = Add<Text>("Timer", buttons.gameScreen);
        buttons.scoreAchievedText = Add<Text>("Score Achieved", buttons.gameOverScreen);
        buttons.highestScoreText = Add<Text>("Highest Score", buttons.gameOverScreen);
        buttons.coinsAchievedText = Add<Text>("Coins Achieved", buttons.gameOverScreen);
        buttons.enemiesEvadedText = Add<Text>("Enemies Evaded", buttons.gameOverScreen);
        buttons.enemiesCapturedText = Add<Text>("Enemies Captured", buttons.gameOverScreen);
        buttons.distanceText = Add<Text>("Distance", buttons.gameOverScreen);
        buttons.soundImage = Add<Image>("Sound Button", buttons.pauseScreen);
        // Starts hidden. Screen lists each sound image only while it is active in the hierarchy.
        manager.soundImage = Add<Image>("Sound Icon", canvas, false);
        // Both sound images start on the sound-on sprite.
        buttons.soundImage.sprite = manager.soundImage.sprite = manager.s1;
        fade.fadeImage = Add<Image>("FadeImage", canvas);
        fade.mainMenu = buttons.mainMenu;

        GameObject cam = new GameObject("Main Camera");
        cam.AddComponent<Camera>().fieldOfView = 60f;
        cam.transform.position = new Vector3(0f, 7f, -9.5f);
        cam.transform.rotation = Quaternion.Euler(50f, 0f, 0f);
        SmoothCameraFollowScript follow = cam.AddComponent<SmoothCameraFollowScript>();
        follow._cameraOffset = new Vector3(0f, 7f, -5f);
        follow.smoothFactor = 0.5f;
        Shader shader = Shader.Find("Hidden/Image Effect");
        cam.AddComponent<ColorCorrectionEffect>().shader = shader;
        cam.AddComponent<EdgeDetectEffect>().shader = shader;
        cam.AddComponent<GrayscaleEffect>().shader = shader;
        // From just over the tiles, where the eye stone's markers lie, up over the pieces.
        GameObject cleaner = Trigger(Child("PieceCleaner", cam), new Vector3(8f, 1.4f, 0.5f));
        // Set as a world position while the cleaner is already under the camera, so it keeps that
        // offset and moves with the camera afterwards.
        cleaner.transform.position = new Vector3(0f, 0.3f, -8.5f);

        buttons.gameScene = new GameObject("Game Scene");
        GameObject boardObject = Child("Board", buttons.gameScene);
        board = boardObject.AddComponent<ScrollingBoardScript>();
        // Matches the ten rows in each layer.
        board.backGroundSize = 10f;
        for (int layer = 0; layer < 3; layer++)
        {
            GameObject layerObject = Child("Layer " + layer, boardObject);
            for (int r = 0; r < 10; r++)
            {
                for (int c = 0; c < 8; c++)
                {
                    GameObject tile = Child("Tile " + c + " " + r, layerObject);
                    // Columns 0..7 are centred on x 0 and rows 0..9 on z 0, so column 0 row 0 sits
                    // at (-3.5, -4.5). Square undoes this.
                    tile.transform.localPosition = new Vector3(c - 3.5f, 0f, r - 4.5f);
                    tile.AddComponent<MeshRenderer>();
                    tile.AddComponent<BoxCollider>().size = new Vector3(1f, 0.1f, 1f);
                    // Tile and Screen find tiles by their world position through Square, not by
                    // these names.
                    tiles.Add(tile.AddComponent<TileScript>());
                }
            }
        }

        GameObject formations = Child("Enemy Formations", buttons.gameScene);
        board.enemyFormations = formations.transform;
        for (int f = 0; f < 45; f++) Formation(f, Child("Formation " + f, formations));
        // 8 by 10 covers one layer's area. With height 1, Trigger raises its centre to y 0.5.
        Trigger(Child("PieceEnabler", buttons.gameScene), new Vector3(8f, 1f, 10f));

        GameObject playerObject = Child("Player", buttons.gameScene);
        // Square gives column 3, row 0 for this spot.
        playerObject.transform.position = new Vector3(-0.5f, 0f, -4.5f);
        playerObject.AddComponent<AudioSource>();
        player = playerObject.AddComponent<PlayerScript>();
        follow.playerTransform = playerObject.transform;
        board.playerScript = player;
        // Ability types run from 2 to 8 in this order.
        board.bishopOrb = Pickup("Bishop Orb", prefabs, 2, threatTile, player);
        board.KnightOrb = Pickup("Knight Orb", prefabs, 3, threatTile, player);
        board.castleOrb = Pickup("Rook Orb", prefabs, 4, threatTile, player);
        board.queenOrb = Pickup("Queen Orb", prefabs, 5, threatTile, player);
        board.soulStone = Pickup("Soul Stone", prefabs, 6, threatTile, player);
        board.shieldStone = Pickup("Shield Stone", prefabs, 7, threatTile, player);
        board.eyeStone = Pickup("Eye Stone", prefabs, 8, threatTile, player);
        player.buttonScript = buttons;
        player.king = Piece("White King", playerObject, true);
        player.queen = Piece("White Queen", playerObject, false);
        player.bishop = Piece("White Bishop", playerObject, false);
        player.knight = Piece("White Horse", playerObject, false);
        player.castle = Piece("White Rook", playerObject, false);
        player.aniamtor = player.king.GetComponent<Animator>();
        player.normalSword = Child("Sword", player.king);
        player.unlockedSword = Child("Unlocked Sword", player.king, false);
        player.fireSpawnPoint = Child("Fire Spawn Point", playerObject).transform;
        player.fireSpawnPoint.localPosition = new Vector3(0f, 0.5f, 0.5f);
        player.soulStoneParticle = Child("Soul Stone Effect", playerObject, false);
        player.shieldStoneParticle = Child("Shield Stone Effect", playerObject, false);
        player.swordSlashParticle = Add<ParticleSystem>("Sword Slash", playerObject);
        player.spellCircleParticleGreen = Add<ParticleSystem>("Spell Circle Green", playerObject);
        player.spellCircleParticlePink = Add<ParticleSystem>("Spell Circle Pink", playerObject);
        player.spellCircleParticleRed = Add<ParticleSystem>("Spell Circle Red", playerObject);
        player.spellCircleParticleBlue = Add<ParticleSystem>("Spell Circle Blue", playerObject);
        player.spellCircleParticleWhite = Add<ParticleSystem>("Spell Circle White", playerObject);
        player.bloodParticle = Add<ParticleSystem>("Blood", prefabs);
        // The drip effect shares the blood particle object.
        player.bloodDripParticle = player.bloodParticle;
        player.enchantmentCircle = Add<ParticleSystem>("Enchantment Circle", prefabs);
        player.fireBallBishop = Fireball("Bishop Fireball", prefabs);
        player.fireBallKnight = Fireball("Knight Fireball", prefabs);
        player.fireBallCastle = Fireball("Rook Fireball", prefabs);
        player.fireBallQueen = Fireball("Queen Fireball", prefabs);
        player.threatTileObject = threatTile;
        player.scoreText = Add<Text>("Score", buttons.gameScreen);
        player.crystalsText = Add<Text>("Crystals", buttons.gameScreen);
        player.timerText = buttons.timerText;
        player.timerSlider = Add<Slider>("Timer Slider", buttons.gameScreen);
        player.fadeImage = fade.fadeImage;
        // The AudioSource added to the player object above.
        player.gameOverSoundSource = playerObject.GetComponent<AudioSource>();
        player.enemyAttackSound = new AudioClip { name = "Enemy Attack" };
        player.playerAttackSound = new AudioClip { name = "Player Attack" };
        player.gameOverSound = new AudioClip { name = "Game Over" };
        player.gamePlaySound = manager.gameplayMusic;
        player.powerUpSound = new AudioClip { name = "Power Up" };
        player.timer = 60;
        player.speed = 5f;
        player.rotationSpeed = 0.5f;
        player.moveSpeed = 5f;

        // Loaded last. MonoBehaviour.Refresh sends nothing until Engine.loaded, so every script
        // wakes with the fields above already set.
        Engine.Load();
    }

    static GameObject Child(string name, GameObject parent, bool active = true)
    {
        var go = new GameObject(name);
        // SetParent keeps the world pose, so the local pose is zeroed after it.
        if (parent != null) go.transform.SetParent(parent.transform);
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        // Does nothing when true, since objects start active. False hides the object and anything
        // placed under it later.
        go.SetActive(active);
        return go;
    }

    static T Add<T>(string name, GameObject parent, bool active = true) where T : Component, new()
    {
        return Child(name, parent, active).AddComponent<T>();
    }

    /// <summary>
    /// A small trigger box, or one of the given size, raised half a unit over the object.
    /// </summary>
    static GameObject Trigger(GameObject go, Vector3 size)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = size;
        // Low boxes stay centred on the object: the threat tile (0.05 high) and the pickups (0.3).
        // Others have their centre at y 0.5, so a box 1 high spans 0 to 1, and an enemy's 0.5 box
        // spans 0.25 to 0.75.
        box.center = size.y < 0.5f ? Vector3.zero : new Vector3(0f, 0.5f, 0f);
        return go;
    }

    static GameObject Piece(string name, GameObject player, bool active)
    {
        GameObject piece = Trigger(Child(name, player, active), new Vector3(0.5f, 1f, 0.5f));
        piece.AddComponent<Animator>();
        return piece;
    }

    static GameObject Pickup(string name, GameObject prefabs, int type, GameObject threatTile, PlayerScript player)
    {
        GameObject pickup = Trigger(Child(name, prefabs), new Vector3(0.3f, 0.3f, 0.3f));
        AbilitiesScript ability = pickup.AddComponent<AbilitiesScript>();
        ability.abilityType = type;
        ability.threatTileObject = threatTile;
        ability.playerScript = player;
        return pickup;
    }

    static GameObject Fireball(string name, GameObject prefabs)
    {
        GameObject ball = Child(name, prefabs);
        ball.AddComponent<ETFXProjectileScript>();
        ball.AddComponent<Rigidbody>();
        return ball;
    }

    /// <summary>
    /// A few pieces on distinct tiles of rows 3 to 9: soldiers with a bishop or a knight, then
    /// from formation 15 a rook or a king, and from formation 30 a queen.
    /// </summary>
    void Formation(int f, GameObject formation)
    {
        // Even formations get a bishop (2) and odd ones a knight (3).
        var types = new List<int> { f % 2 == 0 ? 2 : 3 };
        // An even formation adds a rook (4) and an odd one a king (5).
        if (f >= 15) types.Add(f % 2 == 0 ? 4 : 5);
        if (f >= 30) types.Add(6);
        while (types.Count < 3 + f / 10) types.Add(1);
        // Each formation draws from its own seed f, so the 45 layouts are the same whatever seed
        // the host is given.
        var rng = new System.Random(f);
        var used = new HashSet<int>();
        foreach (int type in types)
        {
            int tile;
            // The 56 squares are rows 3..9 times 8 columns, and a square already taken is drawn
            // again. There are at most 7 pieces, so the loop ends.
            do tile = rng.Next(56); while (!used.Add(tile));
            GameObject piece = Trigger(Child(EnemyNames[type], formation), new Vector3(0.5f, 0.5f, 0.5f));
            // Square 17 gives column 1 and row 5, which is local (-2.5, 0, 0.5).
            piece.transform.localPosition = new Vector3(tile % 8 - 3.5f, 0f, tile / 8 + 3 - 4.5f);
            piece.AddComponent<Animator>();
            EnemyScript enemy = piece.AddComponent<EnemyScript>();
            enemy.enemyType = type;
            enemies.Add(enemy);
        }
    }

    static (int, int) Square(Vector3 p)
    {
        // Rounds to the nearest square, so (-2.5, 0.5) gives column 1, row 5.
        return ((int)Math.Round(p.x + 3.5f), (int)Math.Round(p.z + 4.5f));
    }

    /// <summary>
    /// The board tile now at column c and row r, or null.
    /// </summary>
    public TileScript Tile(int c, int r)
    {
        // A column outside 0..7 gives null at once. Rows have no bound: any tile whose position
        // rounds there matches, and the first one in the list wins.
        return c < 0 || c > 7 ? null : tiles.FirstOrDefault(t => Square(t.transform.position) == (c, r));
    }

    /// <summary>
    /// Runs one command: press Component.Method, click C R, or wait S. Returns the screen, or a
    /// one-line message for a command it can't take.
    /// </summary>
    public string Run(string line)
    {
        // Repeated spaces are ignored.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 2 && w[0] == "press")
        {
            string[] name = w[1].Split('.');
            MonoBehaviour target = name[0] == "ButtonScript" ? buttons : name[0] == "GameManagerScript" ? manager : null;
            // Only public instance methods declared on the type itself and taking no parameters
            // qualify. A name with no dot, or with more than one, finds no method.
            MethodInfo method = name.Length == 2 ? target?.GetType().GetMethod(name[1], BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly, Type.EmptyTypes) : null;
            if (method == null) return "no such button: " + w[1] + "\n";
            // No frame runs after a press, so the screen shows only what the call itself changed.
            method.Invoke(target, null);
        }
        else if (w.Length == 3 && w[0] == "click" && int.TryParse(w[1], out int c) && int.TryParse(w[2], out int r))
        {
            TileScript tile = Tile(c, r);
            if (tile == null) return "no tile at column " + c + " row " + r + "\n";
            // Clicks the screen point of the tile's centre, then runs one frame so the click is
            // handled.
            Input.Click(Camera.main.WorldToScreenPoint(tile.transform.position));
            Engine.Frame(FrameTime);
        }
        else if (w.Length == 2 && w[0] == "wait" && float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
        {
            // Runs one frame per 1/30 s. The 1e-4 slack keeps summed float error from adding a
            // frame, so wait 1 runs 30 frames, and wait 0 or less runs none.
            for (float t = 0f; t < seconds - 1e-4f; t += FrameTime) Engine.Frame(FrameTime);
        }
        else
        {
            return "unknown command: " + line + " (press Component.Method, click C R, wait S)\n";
        }
        return Screen();
    }

    /// <summary>
    /// The active panels with the sound images shown, the run's numbers with the coins while board
    /// selection is shown, the results when shown, and the board from two rows behind the player
    /// to nine ahead.
    /// </summary>
    public string Screen()
    {
        var s = new StringBuilder();
        GameObject[] panels = { buttons.mainMenu, buttons.boardSelection, buttons.gameScreen, buttons.gameOverScreen, buttons.pauseScreen };
        s.Append("screens: " + string.Join(", ", panels.Where(p => p.activeSelf).Select(p => p.name)));
        // Only images active in the hierarchy are listed, each with the name of its current
        // sprite.
        foreach (Image sound in new[] { buttons.soundImage, manager.soundImage }.Where(i => i.gameObject.activeInHierarchy)) s.Append($"  {sound.name.ToLower()} {sound.sprite.name}");
        s.AppendLine();
        s.Append($"score {player.currentScore}  crystals {player.currentCrystals}  timer {player.timerSlider.value}  music {manager.audioSource.clip.name}{(manager.audioSource.mute ? " (muted)" : "")}");
        // The empty string still ends the line.
        s.AppendLine(buttons.boardSelection.activeSelf ? "  coins " + buttons.currentCoinsText.text : "");
        // Index 6 is the letter after "White ", giving K, Q, B or R. The horse would give H, so it
        // is mapped to N.
        char piece = player.currentPiece.name == "White Horse" ? 'N' : player.currentPiece.name[6];
        (int col, int row) = Square(player.transform.position);
        s.AppendLine($"piece {piece}  column {col}  row {row}  gameOver {player.gameOver}");
        if (buttons.gameOverScreen.activeSelf)
        {
            s.AppendLine($"score {buttons.scoreAchievedText.text}  best {buttons.highestScoreText.text}  captured {buttons.enemiesCapturedText.text}  evaded {buttons.enemiesEvadedText.text}  distance {buttons.distanceText.text}  crystals {buttons.coinsAchievedText.text}");
        }
        var marks = new Dictionary<(int, int), char>();
        foreach (TileScript t in tiles)
        {
            // A movable mark wins over an enemy-covered one on the same tile.
            marks[Square(t.transform.position)] = t.isMovable ? '*' : t.enemyTileCovered ? 'x' : '.';
        }
        // Marks are laid in order and each overwrites the last: tiles, threat tiles, pickups,
        // enemies, then the player.
        foreach (GameObject o in manager.spawnedObjects.Where(o => o != null && o.GetComponent<ThreatTileScript>() != null)) marks[Square(o.transform.position)] = '!';
        foreach (GameObject o in manager.spawnedObjects.Where(o => o != null && o.GetComponent<AbilitiesScript>() != null)) marks[Square(o.transform.position)] = 'o';
        // Indexed by enemyType, 1..6 from pawn to queen. Index 0 is a blank.
        foreach (EnemyScript e in enemies.Where(e => e.gameObject.activeInHierarchy)) marks[Square(e.transform.position)] = " pbnrkq"[e.enemyType];
        marks[(col, row)] = piece;
        // Twelve rows, printed top down, starting nine rows ahead.
        for (int r = row + 9; r >= row - 2; r--)
        {
            // The row number is right-aligned in four characters.
            s.Append($"{r,4} ");
            // Squares with no tile and no mark print as blanks.
            for (int c = 0; c < 8; c++) s.Append(marks.TryGetValue((c, r), out char m) ? m : ' ');
            s.AppendLine();
        }
        return s.ToString();
    }
}
