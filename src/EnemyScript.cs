/*
 * Each enemy chess piece marks the board tile it stands on and the tiles it threatens, then
 * removes its threat marks when it leaves play. A scan runs once per activation, started by
 * OnBecameVisible or a trigger named PieceEnabler and guarded by isRendered. CheckPlacements flags
 * the tile below, then CheckMoves picks ray directions and lengths by enemyType and casts them.
 * Each threatened tile gains one threatCount and this piece in enemyThreatList, and is stored in
 * coveredTiles, which UncheckValidTiles walks to reverse those counts. Hitting the PieceCleaner
 * trigger counts a miss, and hitting the player's king scores a capture.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyScript : MonoBehaviour
{
    /// <summary>
    /// Codes 1 to 6 are soldier, bishop, knight, rook, king and queen in CheckMoves; the default -1
    /// matches none, so that piece only logs.
    /// </summary>
    public int enemyType = -1;

    /// <summary>
    /// Overwritten by each directional cast, so it holds only the latest ray's hits.
    /// </summary>
    public RaycastHit[] hits;
    /// <summary>
    /// Tiles whose threat counters this piece raised in its latest scan; CheckPlacements empties it
    /// before a new scan.
    /// </summary>
    public List<TileScript> coveredTiles;

    PlayerScript playerScript;

    /// <summary>
    /// Set when a scan runs so it happens once per activation; OnDisable clears it.
    /// </summary>
    public bool isRendered = false;

    private TileScript occupiedTile;

    public Animator enemyAnimator;

    // Start is called before the first frame update
    void Start()
    {
        // Found by name in Start, so playerScript is null until Start has run.
        playerScript = GameObject.Find("Player").GetComponent<PlayerScript>();
        enemyAnimator = GetComponent<Animator>();
    }

    public void DisableEnemyPiece()
    { 
        // Skipped when no scan has run, so counters this piece never raised are not lowered.
        if(!playerScript.gameOver && isRendered)
        {
            UncheckValidTiles();
            isRendered = false;
            gameObject.SetActive(false);
            // Rotation is reset after deactivation so the piece keeps no turn if enabled again.
            gameObject.transform.rotation = Quaternion.identity;
        }
        
    }

    public void CheckPlacements()
    {
        
        coveredTiles.Clear();

        // A one-unit ray from half a unit below the piece upward returns the nearest collider
        // crossing the piece's position; that collider must carry TileScript.
        if (Physics.Raycast(transform.position + new Vector3(0, - 0.5f, 0), new Vector3(0, 1, 0), out RaycastHit hit, 1))
        {
            // Marking the tile as enemy-occupied lets other pieces' sliding rays stop at it in
            // CheckValidTiles.
            hit.transform.GetComponent<TileScript>().enemyOccupied = true;
            hit.transform.GetComponent<TileScript>().enemyType = enemyType;
            hit.transform.GetComponent<TileScript>().enemyObject = gameObject;
        }
    }

    public void CheckMoves()
    {

        // Basic Soldier Piece
        if (enemyType == 1)
        { 
            // The soldier threatens one step diagonally toward negative z, on both sides.
            CheckValidTiles(new Vector3(-1, 0, -1), 1);
            CheckValidTiles(new Vector3(1, 0, -1), 1);
        }
       

        //Bishop
        else if (enemyType == 2)
        {
            
            // Each sliding piece casts rays seven units long; the rook below uses the straight
            // axes and the queen uses all eight directions.
            CheckValidTiles(new Vector3(1, 0, 1), 7);
            CheckValidTiles(new Vector3(-1, 0, 1), 7);
            CheckValidTiles(new Vector3(-1, 0, -1), 7);
            CheckValidTiles(new Vector3(1, 0, -1), 7);
            
        }
        
        //Knight
        else if (enemyType == 3)
        {
            // Eight L-shaped offsets, each cast two units from the piece.
            CheckKnightTiles(new Vector3(-1, 0, 2), 2);
            CheckKnightTiles(new Vector3(-2, 0, 1), 2);
            CheckKnightTiles(new Vector3(-2, 0, -1), 2);
            CheckKnightTiles(new Vector3(-1, 0, -2), 2);
            CheckKnightTiles(new Vector3(1, 0, -2), 2);
            CheckKnightTiles(new Vector3(2, 0, -1), 2);
            CheckKnightTiles(new Vector3(1, 0, 2), 2);
            CheckKnightTiles(new Vector3(2, 0, 1), 2);
        }
        // Rook
        else if (enemyType == 4)
        {
            CheckValidTiles(new Vector3(0, 0, 1), 7);
            CheckValidTiles(new Vector3(0, 0, -1), 7);
            CheckValidTiles(new Vector3(1, 0, 0), 7);
            CheckValidTiles(new Vector3(-1, 0, 0), 7);
        }
        // White King
        else if (enemyType == 5)
        {
            // The king covers all eight neighbours at a range of one unit.
            CheckValidTiles(new Vector3(1, 0, 0), 1);
            CheckValidTiles(new Vector3(-1, 0, 0), 1);
            CheckValidTiles(new Vector3(0, 0, -1), 1);
            CheckValidTiles(new Vector3(0, 0, 1), 1);
            CheckValidTiles(new Vector3(1, 0, 1), 1);
            CheckValidTiles(new Vector3(-1, 0, 1), 1);
            CheckValidTiles(new Vector3(-1, 0, -1), 1);
            CheckValidTiles(new Vector3(1, 0, -1), 1);
        }
        // White Queen
        else if (enemyType == 6)
        {
            CheckValidTiles(new Vector3(1, 0, 0), 7);
            CheckValidTiles(new Vector3(-1, 0, 0), 7);
            CheckValidTiles(new Vector3(0, 0, -1), 7);
            CheckValidTiles(new Vector3(0, 0, 1), 7);
            CheckValidTiles(new Vector3(1, 0, 1), 7);
            CheckValidTiles(new Vector3(-1, 0, 1), 7);
            CheckValidTiles(new Vector3(-1, 0, -1), 7);
            CheckValidTiles(new Vector3(1, 0, -1), 7);
        }
        else
        {
            // An unknown type logs its name and marks no tiles.
            print("Incorrect Enemy type number in: " + name);
        }
    }

    private void CheckKnightTiles(Vector3 direction, int distance)
    {
        // Sorted nearest first, so the last element is the farthest collider the ray crossed.
        hits = Physics.RaycastAll(transform.position, direction, distance);
        System.Array.Sort(hits, (a, b) => a.distance.CompareTo(b.distance));

        // The tile under the piece is flagged again on each of the eight knight casts, the same
        // way CheckPlacements does it.
        if (Physics.Raycast(transform.position + new Vector3(0, -0.5f, 0), new Vector3(0, 1, 0), out RaycastHit hit1, 1))
        {
            hit1.transform.GetComponent<TileScript>().enemyOccupied = true;
            hit1.transform.GetComponent<TileScript>().enemyType = enemyType;
            hit1.transform.GetComponent<TileScript>().enemyObject = gameObject;
        }

        // Only the farthest hit counts as the landing tile, and only when the ray crossed at least
        // three colliders; shorter casts mark nothing.
        if (hits.Length > 0 && hits[hits.Length - 1].collider != null && hits.Length >= 3)
        {
            if (!hits[hits.Length - 1].transform.GetComponent<TileScript>().playerOccupied)
            {
                hits[hits.Length - 1].transform.GetComponent<TileScript>().enemyTileCovered = true;
                hits[hits.Length - 1].transform.GetComponent<TileScript>().enemyThreatList.Add(this);
                hits[hits.Length - 1].transform.GetComponent<TileScript>().threatCount++;
            }
            else
            {
                // A threatened tile under the player is counted but saved, not marked, so the
                // player script can react to it.
                playerScript.postThreatTile = hits[hits.Length - 1].transform.GetComponent<TileScript>();
                hits[hits.Length - 1].transform.GetComponent<TileScript>().enemyThreatList.Add(this);
                hits[hits.Length - 1].transform.GetComponent<TileScript>().threatCount++;

            }

            // Both branches store the tile, so UncheckValidTiles later lowers its count whether or
            // not the player stood on it.
            coveredTiles.Add(hits[hits.Length - 1].transform.GetComponent<TileScript>());
        }
        
    }

    private void CheckValidTiles(Vector3 direction, int distance)
    {
        // RaycastAll does not sort its hits by distance, so they are sorted nearest first for the
        // breaks below.
        hits = Physics.RaycastAll(transform.position, direction, distance);
        System.Array.Sort(hits, (a, b) => a.distance.CompareTo(b.distance));
        
        if (hits.Length > 0)
        { 
            for (int i = 0; i < hits.Length; i++)
            {
                // Each hit's transform must carry TileScript, or the lookups below throw.
                if (hits[i].collider != null)
                {
                    if (enemyType == 2)
                    { 
                        print(gameObject.name + " " + hits[i].transform.name);
                    }
                    if (hits[i].transform.GetComponent<TileScript>().enemyOccupied)
                    {
                        print("looooooooooooooooool");
                    }

                    // A free tile is flagged covered as well as counted and listed.
                    if (!hits[i].transform.GetComponent<TileScript>().playerOccupied)
                    {
                       
                        coveredTiles.Add(hits[i].transform.GetComponent<TileScript>());

                        hits[i].transform.GetComponent<TileScript>().enemyTileCovered = true;
                        hits[i].transform.GetComponent<TileScript>().enemyThreatList.Add(this);
                        hits[i].transform.GetComponent<TileScript>().threatCount++;

                        // The blocking piece's tile is itself counted, but nothing beyond it: with
                        // hits A empty, B enemy-occupied and C, tiles A and B gain a threat and C
                        // does not.
                        if (hits[i].transform.GetComponent<TileScript>().enemyOccupied)
                        {
                            break;
                        }

                        
                    }
                    
                    else
                    {
                        // The player's tile is counted and saved but not flagged covered, and the
                        // scan goes on past it unless an enemy also occupies it.
                        playerScript.postThreatTile = hits[i].transform.GetComponent<TileScript>();
                        coveredTiles.Add(hits[i].transform.GetComponent<TileScript>());
                        hits[i].transform.GetComponent<TileScript>().enemyThreatList.Add(this);
                        hits[i].transform.GetComponent<TileScript>().threatCount++;

                        if (hits[i].transform.GetComponent<TileScript>().enemyOccupied)
                        {
                            break;
                        }
                    }
                }
            }
        }
    }

    public void UncheckValidTiles()
    {
        // The covered flag clears only when the count reaches zero: a tile threatened by two
        // pieces drops from 2 to 1 and stays covered.
        foreach (TileScript tile in coveredTiles)
        {
            tile.threatCount--;
            tile.enemyThreatList.Remove(this);
            if (tile.threatCount <= 0)
            { 
                tile.enemyTileCovered = false;
            }
            
        }
    }

    /// <summary>
    /// Clearing the guard lets the next activation scan again.
    /// </summary>
    private void OnDisable()
    {
        isRendered = false;
    }

    /// <summary>
    /// Whichever comes first, becoming visible or touching PieceEnabler, does the scan; placement
    /// runs before moves so the piece's own tile is flagged first.
    /// </summary>
    private void OnBecameVisible()
    {   
        if (!isRendered)
        {
            isRendered = true;
            CheckPlacements();
            CheckMoves();
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Triggers are told apart by the other object's name.
        if (other.name == "PieceCleaner")
        {
            playerScript.enemysMissedCount++;
            DisableEnemyPiece();
        }

        else if (other.name == "White King1")
        {
            // A soldier gives 2, a bishop 5 and a knight 7, added both to the score and to
            // countDown; any other type adds nothing but is still captured.
            if (enemyType == 1)
            {
                playerScript.currentScore += 2;
                playerScript.countDown += 2;
            }
            else if (enemyType == 2)
            {
                playerScript.currentScore += 5;
                playerScript.countDown += 5;
            }
            else if (enemyType == 3)
            {
                playerScript.currentScore += 7;
                playerScript.countDown += 7;
            }

            playerScript.scoreText.text = playerScript.currentScore.ToString();

            // Threats are removed before deactivation; OnDisable then clears isRendered.
            UncheckValidTiles();
            playerScript.enemiesCaptured.Add(gameObject);
            
            gameObject.SetActive(false);
            
            gameObject.transform.rotation = Quaternion.identity;
        }

        else if (other.name == "PieceEnabler")
        {
            if (!isRendered)
            {
                isRendered = true;
                CheckPlacements();
                CheckMoves();
            }
        }
    }

}
