/*
 * Recycles a fixed set of tile layers ahead of the main camera to make an endless board, and
 * places one enemy formation on each recycled layer. Update compares the camera's z with the front
 * layer and calls ScrollLeft. ScrollLeft moves the rear layer one backGroundSize past the front,
 * resets its tiles, widens the difficulty window, picks a formation from it and, on every third
 * call, spawns a pickup on a free tile. Restart must run before Update, as Awake ensures, because
 * it builds the layer array, fills the formation list and sets the indexes that ScrollLeft and
 * Update read.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScrollingBoardScript : MonoBehaviour
{
    private Transform camTransform;
    private float viewZone = 10f;
    /// <summary>
    /// Filled by Restart from this object's children in child order; Restart positions indexes 0 to
    /// 2 directly, so at least three children are needed.
    /// </summary>
    public Transform[] layers;
    /// <summary>
    /// Parent whose children are the formations; each formation is one object that is moved from
    /// layer to layer, not copied.
    /// </summary>
    public Transform enemyFormations;

    public List<GameObject> formations;

    public List<Transform> validSpawnTiles;

    public GameObject cube;

    public PlayerScript playerScript;

    private bool frameEnded;

    /// <summary>
    /// leftIndex is the layer placed most recently, the front one once scrolling has started;
    /// rightIndex is the next layer to be moved. Both wrap between 0 and the last layer index.
    /// </summary>
    private int leftIndex;
    private int rightIndex;
    private int rightFormationIndex;
    private int random;

    //level creation
    private int currentFormation;
    private int nextFormation;
    private int previousFormation;
    /// <summary>
    /// Counts scrolls so that a pickup spawns on every third one.
    /// </summary>
    private int count;
    /// <summary>
    /// Pickup type from the last spawn roll: 2 to 8 selects a prefab below, and 0 spawns nothing.
    /// </summary>
    public int rrr;

    /// <summary>
    /// Spacing along z that ScrollLeft and Update use between layers; Restart's own starting layout
    /// uses a spacing of 10.
    /// </summary>
    public float backGroundSize;

    public GameObject queenOrb;
    public GameObject bishopOrb;
    public GameObject castleOrb;
    public GameObject KnightOrb;
    public GameObject soulStone;
    public GameObject shieldStone;
    public GameObject eyeStone;


    public List<EnemyScript> enemyList;

    /// <summary>
    /// Random.Range(min, max) excludes max, so the picked formation index runs from
    /// difficultyLevelMin to difficultyLevelMax - 1.
    /// </summary>
    public int difficultyLevelMin;
    public int difficultyLevelMax;
    public int level;

    private void Awake()
    {
        // The manager is looked up by object name, so a GameObject named GameManager with a
        // GameManagerScript must exist when this object wakes.
        GameObject.Find("GameManager").GetComponent<GameManagerScript>().scrollingBoardScript = this;
        Restart();
    }

    public void Restart()
    {
        count = 0;
        layers = null;
        formations.Clear();
        validSpawnTiles.Clear();
        leftIndex = 0;
        rightIndex = 0;
        rightFormationIndex = 0;
        random = 0;
        currentFormation = 0;
        nextFormation = 0;
        previousFormation = 0;
        // The starting window is 0..4, so enemyFormations needs at least five children for the
        // first pick.
        difficultyLevelMax = 5;
        difficultyLevelMin = 0;
        level = 0;

        camTransform = Camera.main.transform;

        //Creating list of layers
        layers = new Transform[transform.childCount];
        for (int i = 0; i < transform.childCount; i++)
        {
            layers[i] = transform.GetChild(i);
        }


        //Setting layer Positions and reseting tiles
        layers[0].position = new Vector3(0, 0, 0);
        // Layers start in z order 0, 2, 1, ten apart. With leftIndex 0 and rightIndex 2, the first
        // scroll moves layer 2 and the second moves layer 1; if backGroundSize is 10, both land
        // where they already were.
        layers[2].position = new Vector3(0, 0, 10);
        layers[1].position = new Vector3(0, 0, 20);
        foreach (Transform tile in layers[0])
        {
            tile.GetComponent<TileScript>().ResetTile();
        }
        foreach (Transform tile in layers[1])
        {
            tile.GetComponent<TileScript>().ResetTile();
        }
        foreach (Transform tile in layers[2])
        {
            tile.GetComponent<TileScript>().ResetTile();
        }
        leftIndex = 0;
        rightIndex = layers.Length - 1;


        //Filling formations array
        foreach (Transform formation in enemyFormations)
        {
            // Each formation is parked at x = 15 until it is picked. The list is cleared above so
            // that a restart does not add the formations twice.
            formations.Add(formation.gameObject);
            formation.transform.position = new Vector3(15, 0, 0);
        }
        currentFormation = Random.Range(difficultyLevelMin, difficultyLevelMax);
        // The first formation sits at the origin, on layer 0.
        formations[currentFormation].transform.position = new Vector3(0, 0, 0);
        rightFormationIndex = difficultyLevelMax;
    }

    private void ScrollLeft()
    {
        // The recycled layer goes one backGroundSize past the front layer; for example, with the
        // front at z 20 and a size of 10 it moves to 30.
        layers[rightIndex].position = Vector3.forward * (layers[leftIndex].position.z + backGroundSize);
        foreach (Transform tile in layers[rightIndex])
        {
            tile.GetComponent<TileScript>().ResetTile();
        }

        

        /////////////////////////////////////////////////////////////
        //dificulty incrementation and formation selection.
        if (level % 5 == 0 && level > 0)
        {
            // This check runs before level++, so the window shifts when level enters as 5, 10 and
            // so on: at 5 it becomes 5..9, and at 10 it becomes 10..14.
            difficultyLevelMin = level;
            difficultyLevelMax += 5;
        }

        // At level 40 the window becomes 40..44 and level moves to 41. After that level stays at
        // 41 and every scroll picks from the whole list, so formations must hold at least 45
        // entries.
        if (level > 40)
        {
            difficultyLevelMin = 0;
            difficultyLevelMax = formations.Count;
        }
        else
        {
            level++;
        }

        // Formations are single instances, so the new pick must differ from the two on the layers
        // still ahead (currentFormation, previousFormation). Otherwise one would be pulled off a
        // visible layer. Since currentFormation is set to nextFormation below, this loop always
        // rolls at least once. The range must hold a third value or it never ends.
        while (currentFormation == nextFormation || nextFormation == previousFormation)
        {
            nextFormation = Random.Range(difficultyLevelMin, difficultyLevelMax);
        }

        previousFormation = currentFormation;
        currentFormation = nextFormation;

        ///////////////////////////////////////////////////////////
        //Move planned formation to next position

        formations[currentFormation].transform.position = layers[rightIndex].position;

        // Every enemy in the formation runs CheckPlacements before any of them runs CheckMoves in
        // the second loop.
        foreach (Transform enemy in formations[currentFormation].transform)
        {
            enemy.gameObject.SetActive(true);
            enemy.GetComponent<EnemyScript>().CheckPlacements();
        }

        foreach (Transform enemy in formations[currentFormation].transform)
        {
            enemy.GetComponent<EnemyScript>().CheckMoves();
        }

        count++;
        // Since Restart sets count to 0, pickups spawn on the 3rd, 6th, 9th scroll and so on.
        if (count >= 3)
        {
            count = 0;
            // The list is rebuilt from the tiles of the layer just placed, after those tiles were
            // reset above and after the formation's enemies ran their checks.
            validSpawnTiles.Clear();
            foreach (Transform tile in layers[rightIndex])
            {
                if (!tile.GetComponent<TileScript>().enemyOccupied && !tile.GetComponent<TileScript>().enemyTileCovered)
                {
                    validSpawnTiles.Add(tile);
                }
            }
            // r falls in 0..Count-1, so any valid tile can take the pickup.
            int r = Random.Range(0, validSpawnTiles.Count);

            //generate ability;
            if (CloudVariables.importantValues[8] == 0 && CloudVariables.importantValues[9] == 0)
            {
                // Random.Range excludes the upper int bound, so this gives 2..7 and never 8.
                rrr = Random.Range(2, 8); // 6 stones
            }
            else if (CloudVariables.importantValues[8] == 1 && CloudVariables.importantValues[9] == 1)
            {
                // This gives 2..8, so 8 can come up only when importantValues[8] is 1.
                rrr = Random.Range(2, 9); //7 stones
            }
            else if (CloudVariables.importantValues[8] == 1 && CloudVariables.importantValues[9] == 0)
            {
                rrr = Random.Range(2, 9); //7 stones
            }
            else if (CloudVariables.importantValues[8] == 0 && CloudVariables.importantValues[9] == 1)
            {
                rrr = 8;
                // Rerolls while the result is 8, so this case yields 2..7.
                while (rrr == 8) //7 stones
                {
                    rrr = Random.Range(2, 9);
                }
            }
            else
            {
                // Any other pair of values leaves rrr at 0, and no branch below spawns anything.
                rrr = 0;
            }

            // Each branch does the same: it instantiates the prefab above the chosen tile,
            // activates it, marks the tile abilityOccupied, copies rrr into abilityType and adds
            // the instance to the game manager's spawnedObjects. The mapping is 2 bishop, 3
            // knight, 4 castle, 5 queen, 6 soul, 7 shield, 8 eye; only the height and rotation
            // differ.
            if (rrr == 2)
            {
                //bishop
                GameObject bishopOrbInstance = Instantiate(bishopOrb, validSpawnTiles[r].position + new Vector3(0, 0.75f,0), Quaternion.identity);
                bishopOrbInstance.SetActive(true);
                validSpawnTiles[r].GetComponent<TileScript>().abilityOccupied = true;
                bishopOrbInstance.GetComponent<AbilitiesScript>().abilityType = rrr;
                playerScript.gameManager.spawnedObjects.Add(bishopOrbInstance);
            }
            else if (rrr == 3)
            {
                // knight
                GameObject knightOrbInstance = Instantiate(KnightOrb, validSpawnTiles[r].position + new Vector3(0, 0.75f,0), Quaternion.identity);
                knightOrbInstance.SetActive(true);
                validSpawnTiles[r].GetComponent<TileScript>().abilityOccupied = true;
                knightOrbInstance.GetComponent<AbilitiesScript>().abilityType = rrr;
                playerScript.gameManager.spawnedObjects.Add(knightOrbInstance);
            }
            else if (rrr == 4)
            {
                // castle
                GameObject castleOrbInstance = Instantiate(castleOrb, validSpawnTiles[r].position + new Vector3(0, 0.75f,0), Quaternion.identity);
                castleOrbInstance.SetActive(true);
                validSpawnTiles[r].GetComponent<TileScript>().abilityOccupied = true;
                castleOrbInstance.GetComponent<AbilitiesScript>().abilityType = rrr;
                playerScript.gameManager.spawnedObjects.Add(castleOrbInstance);
            }
            else if (rrr == 5)
            {
                //queen
                GameObject queenOrbInstance = Instantiate(queenOrb, validSpawnTiles[r].position + new Vector3(0, 0.75f,0), Quaternion.identity);
                queenOrbInstance.SetActive(true);
                validSpawnTiles[r].GetComponent<TileScript>().abilityOccupied = true;
                queenOrbInstance.GetComponent<AbilitiesScript>().abilityType = rrr;
                playerScript.gameManager.spawnedObjects.Add(queenOrbInstance);
            }
            else if (rrr == 6)
            {
                //soul
                GameObject soulStoneInstance = Instantiate(soulStone, validSpawnTiles[r].position + new Vector3(0, 0.5f,0), soulStone.transform.rotation);
                soulStoneInstance.SetActive(true);
                validSpawnTiles[r].GetComponent<TileScript>().abilityOccupied = true;
                soulStoneInstance.GetComponent<AbilitiesScript>().abilityType = rrr;
                playerScript.gameManager.spawnedObjects.Add(soulStoneInstance);
            }
            else if (rrr == 7)
            {
                //shield
                GameObject soulStoneInstance = Instantiate(shieldStone, validSpawnTiles[r].position + new Vector3(0, 0.5f,0), shieldStone.transform.rotation);
                soulStoneInstance.SetActive(true);
                validSpawnTiles[r].GetComponent<TileScript>().abilityOccupied = true;
                soulStoneInstance.GetComponent<AbilitiesScript>().abilityType = rrr;
                playerScript.gameManager.spawnedObjects.Add(soulStoneInstance);
            }
            else if (rrr == 8)
            {
                //eye
                GameObject eyeStoneInstance = Instantiate(eyeStone, validSpawnTiles[r].position + new Vector3(0, 0.65f,0), Quaternion.identity);
                eyeStoneInstance.SetActive(true);
                validSpawnTiles[r].GetComponent<TileScript>().abilityOccupied = true;
                eyeStoneInstance.GetComponent<AbilitiesScript>().abilityType = rrr;
                playerScript.gameManager.spawnedObjects.Add(eyeStoneInstance);
            }
        }

        ////////////////////////////////////////////////////////////
        //wrap indexes
        leftIndex = rightIndex;
        // The layer just placed becomes the front, and rightIndex steps back and wraps, so with
        // three layers it runs 2, 1, 0, 2.
        rightIndex--;
        rightFormationIndex--;

        if (rightIndex < 0)
            rightIndex = (layers.Length - 1);

        // Counts down from the 5 set in Restart and wraps to the last formation index.
        if (rightFormationIndex < 0)
        {
            rightFormationIndex = formations.Count - 1;
        }
    }

    /// <summary>
    /// Scrolls when the camera's z passes one backGroundSize short of the front layer; with the
    /// front at 20 and a size of 10, crossing z 10 moves the rear layer at 0 to 30. At most one
    /// scroll happens per frame.
    /// </summary>
    void Update()
    {

        //scorlling backgroudn illusion
        if (camTransform.position.z > (layers[leftIndex].position.z - backGroundSize))
        {
            ScrollLeft();

        }
    }

    
}
