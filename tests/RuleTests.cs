using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the jobs rest on: reach, marks, rewards, attacked tiles, pickups and results.
/// </summary>
public class RuleTests
{
    /// <summary>
    /// Rook reach from (3, 1) as column-row pairs: column 3 and row 1.
    /// </summary>
    const string Rook = "3 0,0 1,1 1,2 1,4 1,5 1,6 1,7 1,3 2,3 3,3 4,3 5,3 6,3 7";
    const string Bishop = "2 0,4 0,2 2,1 3,0 4,4 2,5 3,6 4,7 5";

    static bool Playing(Animator animator, string state) => animator.GetCurrentAnimatorStateInfo(0).IsName(state);

    [Fact]
    public void EachPieceReachesItsTilesAndASlideStopsAtAnEnemy()
    {
        // The last case is a queen with pawns on (3, 4) and (1, 1): its slides stop on them, so 3
        // 5 to 3 7 and 0 1 drop out while the pawns' tiles stay reachable.
        string[] reach = { Bishop, "1 0,5 0,1 2,5 2,2 3,4 3", Rook, Rook + "," + Bishop, Rook.Replace(",3 5,3 6,3 7", "").Replace("0 1,", "") + "," + Bishop };
        for (int i = 0; i < reach.Length; i++)
        {
            var play = new Play();
            ScrollingBoardScript b = play.host.board;
            GameObject[] orbs = { b.bishopOrb, b.KnightOrb, b.castleOrb, b.queenOrb, b.queenOrb };
            play.Touch(orbs[i]);
            if (i == 4)
            {
                play.Place(1, 3, 4);
                play.Place(1, 1, 1);
            }
            play.Move(3, 1);
            Assert.Equal(Play.Squares(reach[i]), play.Marked(t => t.isMovable));
        }
    }

    [Fact]
    public void EachEnemyTypeMarksItsTilesAndASharedTileStaysAttackedAfterACapture()
    {
        // Marks of types 1 to 5 placed on (3, 4); type 1 marks the row below, toward row 0. Type 6
        // marks a rook's and a bishop's tiles together.
        string[] marks = { "2 3,4 3", "2 3,1 2,0 1,4 3,5 2,6 1,7 0,2 5,1 6,0 7,4 5,5 6,6 7", "2 6,1 5,1 3,2 2,4 2,5 3,4 6,5 5", "3 0,3 1,3 2,3 3,3 5,3 6,3 7,0 4,1 4,2 4,4 4,5 4,6 4,7 4", "2 3,3 3,4 3,2 4,4 4,2 5,3 5,4 5" };
        marks = marks.Append(marks[3] + "," + marks[1]).ToArray();
        for (int type = 1; type <= 6; type++)
        {
            var fresh = new Play();
            fresh.Place(type, 3, 4);
            Assert.Equal(Play.Squares(marks[type - 1]), fresh.Marked(t => t.enemyTileCovered));
        }

        var blocked = new Play();
        blocked.Place(1, 3, 6);
        blocked.Place(1, 3, 2);
        blocked.Place(4, 3, 4);
        // Pawns on (3, 6) and (3, 2) cut the rook's column beyond them but stay marked themselves,
        // and add their own marks on rows 5 and 1.
        Assert.Equal(Play.Squares(marks[3].Replace("3 0,3 1,", "").Replace(",3 7", "") + ",2 5,4 5,2 1,4 1"), blocked.Marked(t => t.enemyTileCovered));

        var play = new Play();
        EnemyScript rook = play.Place(4, 0, 2);
        play.Place(5, 3, 1);
        // (3, 2) is attacked by the rook on (0, 2) and the type 5 on (3, 1); capturing the latter
        // leaves one threat.
        Assert.Equal(2, play.Tile(3, 2).threatCount);
        play.Move(3, 1);
        Assert.Equal(1, play.Tile(3, 2).threatCount);
        Assert.Equal(new[] { rook }, play.Tile(3, 2).enemyThreatList);
        play.Click(3, 2);
        play.Wait(0.5f);
        Assert.True(play.player.gameOver);
        Assert.True(Playing(rook.GetComponent<Animator>(), "Attack_2"));

        // Pieces that attack the player's own tile count it too, so a knight leaving it keeps a
        // rook's mark, and stepping back onto it ends the run.
        var under = new Play();
        under.Move(3, 1);
        EnemyScript knight = under.Place(3, 4, 3);
        rook = under.Place(4, 0, 1);
        under.Move(4, 2);
        knight.DisableEnemyPiece();
        Assert.Equal(new[] { rook }, under.Tile(3, 1).enemyThreatList);
        under.Click(3, 1);
        under.Wait(1f);
        Assert.True(under.player.gameOver);
        Assert.True(Playing(rook.GetComponent<Animator>(), "Attack_2"));
    }

    [Fact]
    public void CapturesRewardByTypeAndHoldTimeAtSixty()
    {
        var play = new Play();
        // Type 1 gives 2 score, 1 crystal and 2 seconds, type 2 gives 5, 2 and 5, type 3 gives 7,
        // 3 and 7; type 4 gives nothing, though it still counts as captured.
        var rewards = new (int type, int score, int crystals, int time)[] { (1, 2, 1, 2), (2, 5, 2, 5), (3, 7, 3, 7), (4, 0, 0, 0) };
        int row = 1;
        foreach (var reward in rewards)
        {
            (int score, int crystals) = (play.player.currentScore, play.player.currentCrystals);
            play.player.countDown = 50;
            play.Place(reward.type, 3, row);
            play.Move(3, row++);
            Assert.Equal((score + reward.score, crystals + reward.crystals, 50 + reward.time), (play.player.currentScore, play.player.currentCrystals, play.player.countDown));
        }
        // 58 + 7 would pass 60, so the clock holds at 60.
        play.player.countDown = 58;
        play.Place(3, 3, row);
        play.Move(3, row);
        Assert.Equal((60, 5), (play.player.countDown, play.player.enemysCapturedCount));
    }

    [Fact]
    public void AttackedTileCostsTenSecondsInTimedPlayAndAShieldHolds()
    {
        var timed = new Play(classic: false);
        timed.Place(4, 0, 1);
        timed.player.countDown = 20;
        timed.Move(3, 1);
        Assert.False(timed.player.gameOver);
        // An attacked step costs ten seconds in timed play; the range leaves room for clock ticks.
        Assert.InRange(timed.player.countDown, 8, 10);
        // With eight seconds left the ten-second cost ends the run.
        timed.player.countDown = 8;
        timed.Click(4, 1);
        timed.Wait(0.5f);
        Assert.True(timed.player.gameOver);

        var shielded = new Play();
        shielded.Touch(shielded.host.board.shieldStone);
        Assert.True(shielded.player.sheild && shielded.player.shieldStoneParticle.activeSelf);
        shielded.Place(4, 0, 1);
        shielded.Click(3, 1);
        shielded.Wait(0.5f);
        Assert.False(shielded.player.gameOver);
        Assert.False(Playing(shielded.player.aniamtor, "Die_2"));
        shielded.Wait(1f);
        Assert.Null(GameObject.Find("Blood(Clone)"));
        Assert.NotSame(shielded.player.gameOverSound, shielded.host.manager.audioSource.clip);
        shielded.Move(3, 2);
        Assert.Equal(shielded.Tile(3, 2).transform.position, shielded.player.transform.position);
    }

    [Fact]
    public void PickupDurationsFollowTheUpgradeLevelAndStonesKeepThePiece()
    {
        var play = new Play();
        ScrollingBoardScript b = play.host.board;
        GameObject[] pickups = { b.bishopOrb, b.KnightOrb, b.castleOrb, b.queenOrb, b.soulStone, b.shieldStone };
        for (int level = 0; level <= 5; level++)
        {
            for (int type = 2; type <= 7; type++)
            {
                CloudVariables.importantValues[type] = level;
                play.player.totalAbilityStep = -1;
                play.Touch(pickups[type - 2]);
                // Level 0 leaves the duration unchanged; type 7 lasts 3 * level + 3 moves, others
                // 2 * level + 2, so level 5 gives 18 and 12.
                Assert.Equal(level == 0 ? -1 : type == 7 ? 3 * level + 3 : 2 * level + 2, play.player.totalAbilityStep);
            }
        }
        // The stones touched last do not replace the queen from type 5.
        Assert.Equal(5, play.player.currentAbility);
        Assert.True(play.player.queen.activeSelf && play.player.soulMultiply && play.player.soulStoneParticle.activeSelf && play.player.sheild);
        play.Touch(b.soulStone, -1);
        Assert.Equal(-1, play.player.currentAbility);
        Assert.True(play.player.king.activeSelf && !play.player.queen.activeSelf);
        Assert.Same(play.player.king.GetComponent<Animator>(), play.player.aniamtor);

        GameObject swept = Object.Instantiate(b.queenOrb, play.Tile(0, 5).transform.position, Quaternion.identity);
        GameObject.Find("PieceCleaner").transform.position = swept.transform.position;
        play.Wait(0.1f);
        Assert.True(swept == null);
    }

    [Fact]
    public void UnlockFlagsChooseTheKindsOfPickup()
    {
        foreach ((int eye, int sword, int[] kinds) in new[] { (1, 0, new[] { 2, 8 }), (0, 1, new[] { 2, 7 }), (1, 1, new[] { 2, 8 }) })
        {
            var play = new Play(clear: false);
            (CloudVariables.importantValues[8], CloudVariables.importantValues[9]) = (eye, sword);
            Camera.main.GetComponent<SmoothCameraFollowScript>().enabled = false;
            var seen = new HashSet<int>();
            for (int layer = 2; layer <= 150; layer++)
            {
                play.CameraAt(10f * layer - 19.5f);
                // Index 8 lets kind 8 appear, index 9 alone reaches kind 7 at most; over 49
                // pickups every kind from 2 up shows.
                if (layer % 3 == 0) seen.Add(play.host.board.rrr);
            }
            Assert.Equal(kinds, new[] { seen.Min(), seen.Max() });
            Assert.Equal(kinds[1] - 1, seen.Count);
        }
    }

    [Fact]
    public void BestScoreOnlyRisesAndFlagsUnlockOnlyInClassicPlay()
    {
        (bool classic, int captured, int missed, int[] saved)[] runs =
        {
            (true, 51, 0, new[] { 100, 350, 0, 0, 0, 0, 0, 0, 0, 1 }),
            (true, 0, 26, new[] { 100, 350, 0, 0, 0, 0, 0, 0, 1, 0 }),
            (false, 51, 0, new[] { 100, 350, 0, 0, 0, 0, 0, 0, 0, 0 })
        };
        // 51 captures set index 9 and 26 misses index 8, but only in classic play; the best score
        // of 100 stays, as the run scores 0.
        foreach (var run in runs)
        {
            var play = new Play(run.classic);
            (CloudVariables.importantValues[0], CloudVariables.importantValues[1]) = (100, 50);
            (play.player.enemysCapturedCount, play.player.enemysMissedCount, play.player.currentCrystals) = (run.captured, run.missed, 3);
            play.player.countDown = 1;
            play.Place(4, 0, 1);
            play.Click(3, 1);
            play.Wait(2.5f);
            play.Click(3, 2);
            Assert.Equal(run.saved, CloudVariables.importantValues);
            Assert.Equal("100", play.host.buttons.highestScoreText.text);
        }
    }
}
