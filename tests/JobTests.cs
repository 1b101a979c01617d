/*
 * Each fact builds a new game through GameHost, or through the Play helper that reaches it as
 * host. It then drives the game with named button presses, "wait" commands, clicks and moves on
 * tiles given as column and row, and enemies placed by type, column and row. Last it checks scene
 * objects, counters, UI texts and saved preferences. The facts share static state such as
 * PlayerPrefs, CloudVariables.importantValues and the console writer, so some of them clear it
 * first or put it back afterwards. Comparisons go through the stub types, so vectors match within
 * 1e-5 and destroyed objects compare equal to null.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test for each job of the game, through the scene as example/ builds and drives it.
/// </summary>
public class JobTests
{
    /// <summary>
    /// True when layer 0 of the animator is in the named state, which is how the tests tell which
    /// attack or death animation has begun.
    /// </summary>
    static bool Playing(Animator animator, string state) => animator.GetCurrentAnimatorStateInfo(0).IsName(state);

    [Fact]
    public void MenuPicksTheModeAndBoardOneStartsIt()
    {
        // With empty preferences, the host starts without progress that another test may have
        // saved.
        PlayerPrefs.DeleteAll();
        var host = new GameHost(1);
        // Index 1 of the cloud values is what the board selection shows as coins: the 700 set here
        // must come back as the text "700" once Classic opens that screen.
        CloudVariables.importantValues[1] = 700;
        host.Run("press ButtonScript.Classic_Button");
        Assert.True(host.manager.classicPlay);
        Assert.True(host.buttons.boardSelection.activeSelf && !host.buttons.mainMenu.activeSelf);
        Assert.Equal("700", host.buttons.currentCoinsText.text);
        host.Run("press ButtonScript.BackButtonBoardSelection");
        Assert.True(host.buttons.mainMenu.activeSelf && !host.buttons.boardSelection.activeSelf);
        host.Run("press ButtonScript.Blitz_Button");
        Assert.False(host.manager.classicPlay);
        // The 5 does not survive the board's start: 2.1 s later the counter reads 58, two ticks
        // below 60.
        host.player.countDown = 5;
        host.Run("press ButtonScript.Board_1");
        Assert.True(host.buttons.gameScreen.activeSelf && host.buttons.gameScene.activeSelf && host.buttons.timerText.gameObject.activeSelf);
        host.Run("wait 2.1");
        Assert.Equal(58, host.player.countDown);
        // Going home and starting the same board in Classic mode shows the game screen without the
        // timer text that the Blitz run showed.
        host.Run("press ButtonScript.HomeButton");
        host.Run("press ButtonScript.Classic_Button");
        host.Run("press ButtonScript.Board_1");
        Assert.True(host.buttons.gameScreen.activeSelf && !host.buttons.timerText.gameObject.activeSelf);
    }

    [Fact]
    public void ClickOnAHighlightedTileTurnsAndWalksThere()
    {
        var play = new Play();
        // (4,1) is one diagonal step from the start square (3,0), so after 1 s of walking the
        // player stands on it facing 45° about y.
        play.Click(4, 1);
        play.Wait(1f);
        Assert.Equal(play.Tile(4, 1).transform.position, play.player.transform.position);
        // A dot product above 0.9999 lets float error pass but no other heading.
        Assert.True(Quaternion.Dot(play.player.transform.rotation, Quaternion.Euler(0f, 45f, 0f)) > 0.9999f);
        // The marks are the eight king neighbours of (4,1): columns 3 to 5 and rows 0 to 2.
        Assert.Equal(Play.Squares("3 0,4 0,5 0,3 1,5 1,3 2,4 2,5 2"), play.Marked(t => t.isMovable));
        // (4,4) is three rows ahead and not marked, so the click neither moves the player nor
        // starts a turn.
        play.Click(4, 4);
        play.Wait(1f);
        Assert.Equal(play.Tile(4, 1).transform.position, play.player.transform.position);
        Assert.False(play.player.isRotating);
    }

    [Fact]
    public void CaptureAttacksRemovesTheEnemyAndRewards()
    {
        var play = new Play();
        // A type 2 enemy goes on (3,1), one diagonal step from the start, so the click below is a
        // capture.
        EnemyScript bishop = play.Place(2, 3, 1);
        // Set to 50 so that the capture's change shows in the tuple below, which expects 55.
        play.player.countDown = 50;
        play.Click(3, 1);
        // Half a second in, the attack animation plays while the enemy is still active; the enemy
        // is gone only by the 2 s mark.
        play.Wait(0.5f);
        Assert.True(Playing(play.player.aniamtor, "Attack_1"));
        Assert.True(bishop.gameObject.activeSelf);
        play.Wait(1.5f);
        Assert.False(bishop.gameObject.activeSelf);
        Assert.Equal(play.Tile(3, 1).transform.position, play.player.transform.position);
        Assert.False(play.Tile(3, 1).enemyOccupied);
        Assert.Equal((5, 2, 55, 1), (play.player.currentScore, play.player.currentCrystals, play.player.countDown, play.player.enemysCapturedCount));
        Assert.Equal("5", play.player.scoreText.text);
        // The capture also releases every tile the enemy covered, so no tile is left marked.
        Assert.Equal("", play.Marked(t => t.enemyTileCovered));
    }

    [Fact]
    public void AttackedTileEndsAClassicRun()
    {
        var play = new Play();
        // A type 4 enemy on column 0, row 1 covers the whole of row 1, so stepping to (3,1) lands
        // on a covered tile and ends the classic run.
        EnemyScript rook = play.Place(4, 0, 1);
        play.Click(3, 1);
        play.Wait(0.5f);
        Assert.True(play.player.gameOver);
        Assert.Equal(Color.red, play.Tile(3, 1).GetComponent<MeshRenderer>().material.color);
        Assert.True(Quaternion.Dot(rook.transform.rotation, Quaternion.Euler(0f, -90f, 0f)) > 0.9999f);
        Assert.True(Playing(rook.GetComponent<Animator>(), "Attack_2"));
        Assert.True(Playing(play.player.aniamtor, "Die_2"));
        play.Wait(0.7f);
        Assert.NotNull(GameObject.Find("Blood(Clone)"));
        Assert.Same(play.player.gameOverSound, play.host.manager.audioSource.clip);
        // 0.7 s after the death, a click leaves the game-over screen closed; 1.2 s later, the
        // screen is open after the next click.
        play.Click(3, 2);
        Assert.False(play.host.buttons.gameOverScreen.activeSelf);
        play.Wait(1.2f);
        play.Click(3, 2);
        Assert.True(play.host.buttons.gameOverScreen.activeSelf);
    }

    [Fact]
    public void EnemyMarksItsTilesAndReleasesThemWhenSweptOrTouched()
    {
        var play = new Play();
        EnemyScript rook = play.Place(4, 2, 4);
        Assert.True(play.Tile(2, 4).enemyOccupied);
        Assert.Equal((4, rook.gameObject), (play.Tile(2, 4).enemyType, play.Tile(2, 4).enemyObject));
        // The enemy covers the other seven squares of column 2 and of row 4, fourteen in all, but
        // not its own square.
        Assert.Equal(Play.Squares("2 0,2 1,2 2,2 3,2 5,2 6,2 7,0 4,1 4,3 4,4 4,5 4,6 4,7 4"), play.Marked(t => t.enemyTileCovered));
        // Putting the object named PieceCleaner on the enemy and running one 1/30 s frame removes
        // the enemy as missed: no score, one more missed count and its tiles released.
        GameObject.Find("PieceCleaner").transform.position = rook.transform.position;
        Engine.Frame(1f / 30f);
        Assert.False(rook.gameObject.activeSelf);
        Assert.Equal(1, play.player.enemysMissedCount);
        Assert.Equal("", play.Marked(t => t.enemyTileCovered));

        EnemyScript knight = play.Place(3, 5, 5);
        // A trigger box named "White King1" set on the knight counts as a capture: score 7 and the
        // knight in enemiesCaptured.
        var touch = new GameObject("White King1");
        touch.AddComponent<BoxCollider>().isTrigger = true;
        touch.transform.position = knight.transform.position;
        Engine.Frame(1f / 30f);
        Assert.False(knight.gameObject.activeSelf);
        Assert.Equal(7, play.player.currentScore);
        Assert.Contains(knight.gameObject, play.player.enemiesCaptured);
        Assert.Equal("", play.Marked(t => t.enemyTileCovered));
    }

    [Fact]
    public void BoardRecyclesLayersWithFormationsAndPickups()
    {
        var play = new Play(clear: false);
        ScrollingBoardScript board = play.host.board;
        // Follow is off so that the follow script can't move the camera while CameraAt places it.
        Camera.main.GetComponent<SmoothCameraFollowScript>().enabled = false;
        for (int layer = 2; layer <= 15; layer++)
        {
            // Range and level are read before the recycle, because the formation check for this
            // layer uses the values from before.
            int min = board.difficultyLevelMin, max = board.difficultyLevelMax, level = board.level;
            // Camera z of 10·layer − 19.5 makes a layer jump ahead to z = 10·layer: for layer 2,
            // the camera at 0.5 sends a layer to 20.
            play.CameraAt(10f * layer - 19.5f);
            Transform recycled = board.layers.OrderBy(l => l.position.z).Last();
            Assert.Equal(10f * layer, recycled.position.z);
            // When the level read before is a multiple of 5, the range moves up first: at level 10
            // with max 10, the formation must come from 10 to 14.
            if (level % 5 == 0) (min, max) = (level, max + 5);
            // The formation is found by the recycled layer's position; FindIndex gives -1 when no
            // formation sits there, which fails the range check.
            int formation = board.formations.FindIndex(f => f.transform.position == recycled.position);
            Assert.InRange(formation, min, max - 1);
            var pickups = play.host.manager.spawnedObjects;
            // One pickup per three layers, by integer division: none after layer 2, one after
            // layers 3 to 5, two after 6 to 8.
            Assert.Equal(layer / 3, pickups.Count);
            if (layer % 3 != 0) continue;
            // Finds the tile of the recycled layer under the newest pickup by x and z alone, so
            // the pickup's height does not matter.
            TileScript under = recycled.Cast<Transform>().First(t => t.position.x == pickups.Last().transform.position.x && t.position.z == pickups.Last().transform.position.z).GetComponent<TileScript>();
            Assert.True(under.abilityOccupied && !under.enemyOccupied && !under.enemyTileCovered);
            Assert.InRange(pickups.Last().GetComponent<AbilitiesScript>().abilityType, 2, 7);
        }
        // After fourteen recycles the level is 15 and the formation range has stepped up to
        // 10..14.
        Assert.Equal((15, 10, 15), (board.level, board.difficultyLevelMin, board.difficultyLevelMax));
    }

    [Fact]
    public void OrbTurnsThePlayerIntoThatPieceForItsMoves()
    {
        var play = new Play();
        CloudVariables.importantValues[2] = 1;
        play.Touch(play.host.board.bishopOrb);
        Assert.Equal((2, 4, true), (play.player.currentAbility, play.player.totalAbilityStep, play.player.abilityActive));
        Assert.True(play.player.bishop.activeSelf && !play.player.king.activeSelf);
        Assert.Same(play.player.bishop.GetComponent<Animator>(), play.player.aniamtor);
        Assert.Null(GameObject.Find("Bishop Orb(Clone)"));
        // Four diagonal moves use up the four steps: after three the bishop is still the piece;
        // after the fourth the king is back, and the marks are its eight squares around (5,4).
        play.Move(4, 1);
        play.Move(5, 2);
        play.Move(4, 3);
        Assert.Same(play.player.bishop, play.player.currentPiece);
        play.Move(5, 4);
        Assert.Equal(-1, play.player.currentAbility);
        Assert.True(play.player.king.activeSelf && !play.player.bishop.activeSelf);
        Assert.Equal(Play.Squares("4 3,5 3,6 3,4 4,6 4,4 5,5 5,6 5"), play.Marked(t => t.isMovable));
    }

    [Fact]
    public void EachRangedPieceFiresItsOwnFireballWhenCapturing()
    {
        string[] pieces = { "Bishop", "Knight", "Rook", "Queen" };
        (int c, int r)[] targets = { (4, 2), (4, 3), (3, 2), (4, 2) };
        // Each target is one capture its piece can make from (3,1): a diagonal for the bishop, an
        // L for the knight, a straight step for the rook and a diagonal for the queen.
        for (int i = 0; i < 4; i++)
        {
            var play = new Play();
            ScrollingBoardScript b = play.host.board;
            play.Touch(new[] { b.bishopOrb, b.KnightOrb, b.castleOrb, b.queenOrb }[i]);
            play.Move(3, 1);
            play.Place(1, targets[i].c, targets[i].r);
            play.Click(targets[i].c, targets[i].r);
            play.Wait(0.9f);
            GameObject ball = GameObject.Find(pieces[i] + " Fireball(Clone)");
            Assert.Same(play.player, ball.GetComponent<ETFXProjectileScript>().playerScript);
            Vector3 forward = play.player.transform.forward;
            // Vector3 equality here allows 1e-5, so rounding from the rotation does not fail the
            // check.
            Assert.Equal(forward * 10f, ball.GetComponent<Rigidbody>().velocity);
            // The ball has moved along the player's facing from the spawn point; normalizing drops
            // how far it has flown in 0.9 s.
            Assert.Equal(forward, (ball.transform.position - play.player.fireSpawnPoint.position).normalized);
            Assert.All(pieces.Where(p => p != pieces[i]), p => Assert.Null(GameObject.Find(p + " Fireball(Clone)")));
        }
    }

    [Fact]
    public void CountdownTicksAndEndsTheRunAtZero()
    {
        var play = new Play(classic: false);
        play.Wait(2.9f);
        Assert.Equal((58f, 57), (play.player.timerSlider.value, play.player.countDown));
        // From 2, two ticks in 2.1 s reach 0 and end the run.
        play.player.countDown = 2;
        play.Wait(2.1f);
        Assert.True(play.player.gameOver);
        Assert.True(play.host.buttons.gameOverScreen.activeSelf && !play.host.buttons.gameScene.activeSelf);
    }

    [Fact]
    public void GameOverShowsResultsSavesAndReports()
    {
        var play = new Play();
        // Captures a type 2 enemy on (3,1), then walks onto row 2, which the type 4 enemy on
        // column 0 covers, so the run ends with score 5.
        play.Place(2, 3, 1);
        play.Move(3, 1);
        play.Place(4, 0, 2);
        play.Move(3, 2);
        play.Wait(0.5f);
        var log = new StringWriter();
        // Console output goes to a StringWriter only around the click after the death, so the log
        // holds what that click prints, such as the leaderboard report; the next line puts an
        // auto-flushing standard output writer back for later tests.
        System.Console.SetOut(log);
        play.Click(4, 3);
        System.Console.SetOut(new StreamWriter(System.Console.OpenStandardOutput()) { AutoFlush = true });
        ButtonScript b = play.host.buttons;
        Assert.Equal(("5", "5", "1", "0", "1.96 km", "2"), (b.scoreAchievedText.text, b.highestScoreText.text, b.enemiesCapturedText.text, b.enemiesEvadedText.text, b.distanceText.text, b.coinsAchievedText.text));
        Assert.False(b.gameScene.activeSelf);
        Assert.Equal("5,200,0,0,0,0,0,0,0,0", PlayerPrefs.GetString("StarsInLevels"));
        Assert.Contains("ReportScore YOUR_CLASSIC_LEADERBOARD_ID 5", log.ToString());
    }

    [Fact]
    public void RestartResetsTheRunAndShowsCapturedEnemies()
    {
        var play = new Play(classic: false);
        CloudVariables.importantValues[2] = 1;
        // The bishop orb comes first, so the player is still the bishop when the run ends and the
        // restart has to switch back to the king.
        play.Touch(play.host.board.bishopOrb);
        EnemyScript bishop = play.Place(2, 4, 1);
        play.Move(4, 1);
        // Three calls with the camera at z 10.5 leave a layer recycled to z 30, which the restart
        // has to bring back.
        for (int frame = 0; frame < 3; frame++) play.CameraAt(10.5f);
        Assert.Contains(play.host.board.layers, l => l.position.z == 30f);
        play.player.countDown = 1;
        play.Wait(1.1f);
        Assert.True(play.host.buttons.gameOverScreen.activeSelf && play.player.bishop.activeSelf);
        play.host.Run("press ButtonScript.RestartButton");
        Assert.Same(play.host.manager.gameplayMusic, play.host.manager.audioSource.clip);
        Assert.True(play.host.manager.audioSource.isPlaying);
        Assert.True(play.host.buttons.gameScene.activeSelf && !play.host.buttons.gameOverScreen.activeSelf);
        Assert.True(bishop.gameObject.activeSelf);
        Assert.Empty(play.player.enemiesCaptured);
        Assert.Equal((0, 0, 0, 59), (play.player.currentScore, play.player.currentCrystals, play.player.enemysCapturedCount, play.player.countDown));
        Assert.Equal(new Vector3(-0.5f, 0f, -4.5f), play.player.transform.position);
        Assert.Equal(new Vector3(0f, 7f, -9.5f), Camera.main.transform.position);
        // The layer z values are compared in list order, 0, 20 and 10, not sorted.
        Assert.Equal(new[] { 0f, 20f, 10f }, play.host.board.layers.Select(l => l.position.z));
        PlayerScript p = play.player;
        Assert.True(p.king.activeSelf && !p.bishop.activeSelf && !p.queen.activeSelf && !p.knight.activeSelf && !p.castle.activeSelf);
        Assert.Same(p.king, p.currentPiece);
        play.Wait(1.1f);
        // Restart leaves 59, and one tick in 1.1 s gives 58, so the countdown runs again.
        Assert.Equal(58, play.player.countDown);
    }

    [Fact]
    public void HomeGoesBackWithMenuMusicAndAFade()
    {
        var play = new Play();
        // Muting and pausing first shows what going home keeps and what it undoes: time runs at
        // scale 1 again, and the mute icon s2 stays.
        play.host.Run("press ButtonScript.MuteButton");
        play.host.Run("press ButtonScript.PauseButton");
        play.host.Run("press ButtonScript.HomeButton");
        Image fade = play.host.manager.GetComponent<ButtonScript2>().fadeImage;
        Assert.Same(play.host.manager.mainmenuMusic, play.host.manager.audioSource.clip);
        Assert.True(fade.gameObject.activeSelf && fade.color.a == 1f);
        Assert.True(play.host.buttons.mainMenu.activeSelf);
        Assert.True(play.host.buttons.gameScene.activeSelf && !play.host.buttons.gameScreen.activeSelf && !play.host.buttons.pauseScreen.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.Same(play.host.manager.s2, play.host.manager.soundImage.sprite);
        play.Wait(0.5f);
        // The fade lasts about a second: alpha is near half at 0.5 s and the image is hidden by
        // 1.1 s.
        Assert.InRange(fade.color.a, 0.4f, 0.6f);
        play.Wait(0.6f);
        Assert.False(fade.gameObject.activeSelf);
    }

    [Fact]
    public void PauseStopsMovesAndTimeUntilResumed()
    {
        var play = new Play(classic: false);
        play.host.Run("press ButtonScript.PauseButton");
        Assert.True(play.host.buttons.pauseScreen.activeSelf && play.host.manager.soundImage.gameObject.activeSelf);
        // The click made during the pause is not lost: the player stays on (3,0) through 2 paused
        // seconds and reaches (3,1) within 1 s of resuming, while the counter stays at 60 until
        // then.
        play.Click(3, 1);
        play.Wait(2f);
        Assert.Equal(60, play.player.countDown);
        Assert.Equal(play.Tile(3, 0).transform.position, play.player.transform.position);
        play.host.Run("press ButtonScript.ResumeButton");
        Assert.False(play.host.buttons.pauseScreen.activeSelf || play.host.manager.soundImage.gameObject.activeSelf);
        play.Wait(1f);
        Assert.Equal(59, play.player.countDown);
        Assert.Equal(play.Tile(3, 1).transform.position, play.player.transform.position);
    }

    [Fact]
    public void MuteButtonsSwitchTheMusicAndTheirIcon()
    {
        var host = new GameHost(1);
        // Both mute buttons toggle the same audio source: each press flips mute whichever button
        // it comes from, and the pressed button's icon shows s2 when muted and s1 when not.
        host.Run("press ButtonScript.MuteButton");
        Assert.True(host.manager.audioSource.mute);
        Assert.Same(host.manager.s2, host.buttons.soundImage.sprite);
        host.Run("press GameManagerScript.MuteButton");
        Assert.False(host.manager.audioSource.mute);
        Assert.Same(host.manager.s1, host.manager.soundImage.sprite);
        host.Run("press GameManagerScript.MuteButton");
        Assert.Same(host.manager.s2, host.manager.soundImage.sprite);
        host.Run("press ButtonScript.MuteButton");
        Assert.Same(host.manager.s1, host.buttons.soundImage.sprite);
    }

    [Fact]
    public void CameraFollowsTheFurthestRowAndNeverGoesBack()
    {
        var play = new Play();
        play.Move(3, 1);
        // The camera starts at z -9.5 and moves up one unit per row, so row 2 puts it at -7.5;
        // stepping back to row 1 leaves it there.
        play.Move(3, 2);
        Assert.Equal(new Vector3(0f, 7f, -7.5f), Camera.main.transform.position);
        play.Move(3, 1);
        Assert.Equal(new Vector3(0f, 7f, -7.5f), Camera.main.transform.position);
    }

    [Fact]
    public void ProgressIsSavedAndLoadedOnTheNextStart()
    {
        PlayerPrefs.DeleteAll();
        new GameHost(1);
        Assert.Equal(new int[10], CloudVariables.importantValues);
        CloudVariables.importantValues = new[] { 9, 8, 7, 6, 5, 4, 3, 2, 1, 0 };
        // SaveData writes the values to PlayerPrefs.txt as a tab-separated key and a comma-joined
        // list.
        GooglePlayGamesScript.Instance.SaveData();
        Assert.Contains("StarsInLevels\t9,8,7,6,5,4,3,2,1,0", File.ReadAllText("PlayerPrefs.txt"));
        // Nulled so that the next host can get the values back only by loading the saved file.
        CloudVariables.importantValues = null;
        new GameHost(1);
        Assert.Equal(new[] { 9, 8, 7, 6, 5, 4, 3, 2, 1, 0 }, CloudVariables.importantValues);
    }

    [Fact]
    public void ImageEffectsPassTheirSettingsEachFrameAndStopWithoutAShader()
    {
        var host = new GameHost(1);
        // The private material field of ImageEffectBase, read by reflection to see what each
        // effect hands its shader.
        FieldInfo own = typeof(ImageEffectBase).GetField("m_Material", BindingFlags.NonPublic | BindingFlags.Instance);
        var ramp = new Texture();
        var color = Camera.main.GetComponent<ColorCorrectionEffect>();
        var edge = Camera.main.GetComponent<EdgeDetectEffect>();
        var gray = Camera.main.GetComponent<GrayscaleEffect>();
        // The effects have already run once before the settings change, so the second wait shows
        // they pass the values again on a later frame.
        host.Run("wait 0.1");
        (color.textureRamp, gray.textureRamp, gray.rampOffset, edge.threshold) = (ramp, ramp, 0.3f, 0.5f);
        host.Run("wait 0.1");
        Assert.Same(ramp, ((Material)own.GetValue(color)).GetTexture("_RampTex"));
        // A threshold of 0.5 must arrive in the material as 0.25, under the name _Treshold.
        Assert.Equal(0.25f, ((Material)own.GetValue(edge)).GetFloat("_Treshold"));
        Material grayMaterial = (Material)own.GetValue(gray);
        Assert.Equal((ramp, 0.3f), (grayMaterial.GetTexture("_RampTex"), grayMaterial.GetFloat("_RampOffset")));
        gray.enabled = false;
        // Material is a UnityEngine.Object, so == null is true once disabling destroys it;
        // Assert.Null would only test the reference.
        Assert.True(grayMaterial == null);
        // A new effect with nothing set has turned itself off and made no material after one
        // frame.
        var bare = Camera.main.gameObject.AddComponent<GrayscaleEffect>();
        host.Run("wait 0.1");
        Assert.False(bare.enabled);
        Assert.Null(own.GetValue(bare));
    }

    [Fact]
    public void TilesResetAndShowTheirThreat()
    {
        var play = new Play();
        play.Place(6, 3, 4);
        // With a type 6 enemy on (3,4), the square (3,2) two rows straight down counts as attacked
        // and (2,2) as safe, painted black and white.
        TileScript attacked = play.Tile(3, 2), safe = play.Tile(2, 2);
        attacked.ShowThreatTiles();
        safe.ShowThreatTiles();
        Assert.Equal((Color.black, Color.white), (attacked.GetComponent<MeshRenderer>().material.color, safe.GetComponent<MeshRenderer>().material.color));
        attacked.isMovable = attacked.playerOccupied = attacked.abilityOccupied = true;
        // Resetting the enemy's own tile and the attacked one clears every flag, the threat list
        // and the count, and paints the tile white again.
        play.Tile(3, 4).ResetTile();
        attacked.ResetTile();
        Assert.Equal((-1, null, 0), (play.Tile(3, 4).enemyType, play.Tile(3, 4).enemyObject, attacked.threatCount));
        Assert.False(attacked.isMovable || attacked.playerOccupied || attacked.abilityOccupied || attacked.enemyTileCovered || play.Tile(3, 4).enemyOccupied);
        Assert.Empty(attacked.enemyThreatList);
        Assert.Equal(Color.white, attacked.GetComponent<MeshRenderer>().material.color);
    }

    [Fact]
    public void EyeStoneMarkersGoWhenACleanerReachesThem()
    {
        var play = new Play(clear: false);
        play.Touch(play.host.board.eyeStone);
        var markers = play.host.manager.spawnedObjects.Where(o => o.GetComponent<ThreatTileScript>() != null).ToList();
        Assert.Equal(play.host.tiles.Count(t => t.threatCount > 0), markers.Count);
        Assert.All(markers, m => Assert.True(play.host.tiles.Single(t => t.transform.position.x == m.transform.position.x && t.transform.position.z == m.transform.position.z).threatCount > 0));
        float[] rows = markers.Select(m => m.transform.position.z).ToArray();
        Camera.main.GetComponent<SmoothCameraFollowScript>().enabled = false;
        // With follow off, the camera is stepped from z -9.5 to -1.5 in quarter units; afterwards
        // only the markers beyond z 0 remain.
        for (float z = -9.5f; z <= -1.5f; z += 0.25f) play.CameraAt(z);
        // markers holds the objects themselves, and m != null goes through Unity's ==, so a
        // destroyed marker reads as null.
        Assert.Equal(rows.Select(z => z > 0f), markers.Select(m => m != null));
        GameObject cleaned = markers.First(m => m != null);
        // A trigger named TileCleaner placed on a remaining marker removes that marker within one
        // frame.
        var tileCleaner = new GameObject("TileCleaner");
        tileCleaner.AddComponent<BoxCollider>().isTrigger = true;
        tileCleaner.transform.position = cleaned.transform.position;
        Engine.Frame(1f / 30f);
        Assert.True(cleaned == null);
    }
}
