/*
 * Holds one board tile's occupancy flags and threat data and colours the tile to match. ResetTile
 * clears everything and turns the tile white, and ShowThreatTiles turns it black when threatCount
 * is above zero.
 */
using System.Collections.Generic;
using UnityEngine;

public class TileScript : MonoBehaviour
{
    public GameObject enemyObject;
    /// <summary>
    /// -1 means the tile has no enemy type; ResetTile restores this value.
    /// </summary>
    public int enemyType = -1;

    public bool playerOccupied;
    public bool enemyOccupied;
    public bool abilityOccupied;

    public bool isMovable;
    public bool enemyTileCovered;

    public List<EnemyScript> enemyThreatList;

    public int threatCount;
    public void ResetTile()
    {
        enemyThreatList.Clear();
        threatCount = 0;
        enemyType = -1;
        enemyObject = null;
        playerOccupied = false;
        enemyOccupied = false;
        isMovable = false;
        enemyTileCovered = false;
        abilityOccupied = false;
        // renderer.material gives this renderer its own material instance, so the colour change
        // affects only this tile.
        this.GetComponent<MeshRenderer>().material.color = Color.white;
    }

    public void ShowThreatTiles()
    {
        if (threatCount > 0) { this.GetComponent<MeshRenderer>().material.color = Color.black; }
    }

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

    }
}
