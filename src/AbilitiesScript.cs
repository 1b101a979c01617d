/*
 * Turns a pickup into an ability for the player when one of the white pieces touches it, then
 * destroys the pickup; if it touches the object named PieceCleaner it is destroyed with no effect.
 * The integer abilityType picks the effect. -1 switches back to the king, 2 to 5 swap in another
 * piece model and start a timed ability, and 6 and 7 raise a flag on the player. 8 marks
 * threatened tiles on three board layers. Every effect reads and writes state on playerScript and
 * gameManager, so playerScript must be assigned before any collision. Durations come from
 * CloudVariables.importantValues indexed by abilityType.
 */
using UnityEngine;

public class AbilitiesScript : MonoBehaviour
{
    /// <summary>
    /// Selects the branch in OnTriggerEnter. Values 0, 1 and anything below -1 only set
    /// currentAbility and play the sound. Values above 8 only play the sound.
    /// </summary>
    public int abilityType;
    /// <summary>
    /// Prefab placed above each threatened tile when abilityType is 8.
    /// </summary>
    public GameObject threatTileObject;
    /// <summary>
    /// Stores playerScript.currentAbility as it was before this pickup, so types above 5 can write
    /// the same value back.
    /// </summary>
    public int lastAbility;
    public PlayerScript playerScript;
    void Update()
    {
        
    }

    /// <summary>
    /// Matches colliders by exact GameObject name, so renaming those pieces in the scene stops
    /// pickups from registering at all.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if(other.name == "PieceCleaner")
        {
            Destroy(gameObject);
        }
        else if(other.name == "White King" || other.name == "White Queen" || other.name == "White Bishop" || other.name == "White Horse" || other.name == "White Rook")
        {
            // Types 6 to 8 leave the held ability in place. For example, holding ability 3 and
            // picking up type 7 keeps currentAbility at 3, while type 4 would replace it with 4.
            lastAbility = playerScript.currentAbility;
            if(abilityType > 5)
            {
                playerScript.currentAbility = lastAbility;
            }
            else
            {
                playerScript.currentAbility = abilityType;
            }
            playerScript.soundAudioSource.clip = playerScript.powerUpSound;
            playerScript.soundAudioSource.Play();
            // Returns to the king and cycles all four spell circles off and on, so their enable
            // step runs again even if they were already showing.
            if(abilityType == -1)
            {
                playerScript.currentPiece.SetActive(false);
                playerScript.currentPiece = playerScript.king;

                playerScript.currentPiece.SetActive(true);
                // The Animator is taken from the newly active piece so later animation calls
                // through playerScript act on the visible model.
                playerScript.aniamtor = playerScript.king.GetComponent<Animator>();

                playerScript.spellCircleParticleGreen.gameObject.SetActive(false);
                playerScript.spellCircleParticleRed.gameObject.SetActive(false);
                playerScript.spellCircleParticleBlue.gameObject.SetActive(false);
                playerScript.spellCircleParticlePink.gameObject.SetActive(false);

                playerScript.spellCircleParticleGreen.gameObject.SetActive(true);
                playerScript.spellCircleParticleRed.gameObject.SetActive(true);
                playerScript.spellCircleParticleBlue.gameObject.SetActive(true);
                playerScript.spellCircleParticlePink.gameObject.SetActive(true);
            }
            else if(abilityType == 2)
            {
                // Bishop swap with the green circle. The same pattern repeats for the knight
                // (pink), castle (blue) and queen (red).
                playerScript.currentPiece.SetActive(false);
                playerScript.currentPiece = playerScript.bishop;
                
                playerScript.currentPiece.SetActive(true);
                playerScript.aniamtor = playerScript.bishop.GetComponent<Animator>();

                playerScript.spellCircleParticleGreen.gameObject.SetActive(false);
                playerScript.spellCircleParticleGreen.gameObject.SetActive(true);

                // Restarts the step counter and marks the ability as running. totalAbilityStep,
                // set below, is the length it runs for.
                playerScript.abilityStep = 0;
                playerScript.abilityActive = true;
                // The stored level 1 to 5 maps to 2 + 2 × level steps. For example, level 3 gives
                // 8. A level outside 1 to 5 leaves totalAbilityStep at its previous value.
                if(CloudVariables.importantValues[abilityType] == 1)
                {
                    playerScript.totalAbilityStep = 4;
                }
                else if(CloudVariables.importantValues[abilityType] == 2)
                {
                    playerScript.totalAbilityStep = 6;
                }
                else if(CloudVariables.importantValues[abilityType] == 3)
                {
                    playerScript.totalAbilityStep = 8;
                }
                else if(CloudVariables.importantValues[abilityType] == 4)
                {
                    playerScript.totalAbilityStep = 10;
                }
                else if(CloudVariables.importantValues[abilityType] == 5)
                {
                    playerScript.totalAbilityStep = 12;
                }
            }
            else if(abilityType == 3)
            {
                playerScript.currentPiece.SetActive(false);
                playerScript.currentPiece = playerScript.knight;
                
                playerScript.currentPiece.SetActive(true);
                playerScript.aniamtor = playerScript.knight.GetComponent<Animator>();
                
                playerScript.spellCircleParticlePink.gameObject.SetActive(false);
                playerScript.spellCircleParticlePink.gameObject.SetActive(true);
                playerScript.abilityStep = 0;
                playerScript.abilityActive = true;
                // Same level-to-steps mapping as the bishop: 4, 6, 8, 10, 12.
                if(CloudVariables.importantValues[abilityType] == 1)
                {
                    playerScript.totalAbilityStep = 4;
                }
                else if(CloudVariables.importantValues[abilityType] == 2)
                {
                    playerScript.totalAbilityStep = 6;
                }
                else if(CloudVariables.importantValues[abilityType] == 3)
                {
                    playerScript.totalAbilityStep = 8;
                }
                else if(CloudVariables.importantValues[abilityType] == 4)
                {
                    playerScript.totalAbilityStep = 10;
                }
                else if(CloudVariables.importantValues[abilityType] == 5)
                {
                    playerScript.totalAbilityStep = 12;
                }
            }
            else if(abilityType == 4)
            {
                playerScript.currentPiece.SetActive(false);
                playerScript.currentPiece = playerScript.castle;
                
                playerScript.currentPiece.SetActive(true);
                playerScript.aniamtor = playerScript.castle.GetComponent<Animator>();
                
                playerScript.spellCircleParticleBlue.gameObject.SetActive(false);
                playerScript.spellCircleParticleBlue.gameObject.SetActive(true);
                playerScript.abilityStep = 0;
                playerScript.abilityActive = true;
                // Same level-to-steps mapping as the bishop: 4, 6, 8, 10, 12.
                if(CloudVariables.importantValues[abilityType] == 1)
                {
                    playerScript.totalAbilityStep = 4;
                }
                else if(CloudVariables.importantValues[abilityType] == 2)
                {
                    playerScript.totalAbilityStep = 6;
                }
                else if(CloudVariables.importantValues[abilityType] == 3)
                {
                    playerScript.totalAbilityStep = 8;
                }
                else if(CloudVariables.importantValues[abilityType] == 4)
                {
                    playerScript.totalAbilityStep = 10;
                }
                else if(CloudVariables.importantValues[abilityType] == 5)
                {
                    playerScript.totalAbilityStep = 12;
                }
            }
            else if(abilityType == 5)
            {
                playerScript.currentPiece.SetActive(false);
                playerScript.currentPiece = playerScript.queen;
                
                playerScript.currentPiece.SetActive(true);
                playerScript.aniamtor = playerScript.queen.GetComponent<Animator>();
                
                playerScript.spellCircleParticleRed.gameObject.SetActive(false);
                playerScript.spellCircleParticleRed.gameObject.SetActive(true);
                playerScript.abilityStep = 0;
                playerScript.abilityActive = true;
                // Same level-to-steps mapping as the bishop: 4, 6, 8, 10, 12.
                if(CloudVariables.importantValues[abilityType] == 1)
                {
                    playerScript.totalAbilityStep = 4;
                }
                else if(CloudVariables.importantValues[abilityType] == 2)
                {
                    playerScript.totalAbilityStep = 6;
                }
                else if(CloudVariables.importantValues[abilityType] == 3)
                {
                    playerScript.totalAbilityStep = 8;
                }
                else if(CloudVariables.importantValues[abilityType] == 4)
                {
                    playerScript.totalAbilityStep = 10;
                }
                else if(CloudVariables.importantValues[abilityType] == 5)
                {
                    playerScript.totalAbilityStep = 12;
                }
            }
            else if(abilityType == 6)
            {
                // Shows the soul stone effect and sets soulMultiply. Unlike types 2 to 5,
                // abilityStep and abilityActive are not touched here. Only totalAbilityStep is
                // set, using the same 4 to 12 mapping.
                playerScript.soulStoneParticle.SetActive(true);
                playerScript.soulMultiply  = true;
                if(CloudVariables.importantValues[abilityType] == 1)
                {
                    playerScript.totalAbilityStep = 4;
                }
                else if(CloudVariables.importantValues[abilityType] == 2)
                {
                    playerScript.totalAbilityStep = 6;
                }
                else if(CloudVariables.importantValues[abilityType] == 3)
                {
                    playerScript.totalAbilityStep = 8;
                }
                else if(CloudVariables.importantValues[abilityType] == 4)
                {
                    playerScript.totalAbilityStep = 10;
                }
                else if(CloudVariables.importantValues[abilityType] == 5)
                {
                    playerScript.totalAbilityStep = 12;
                }
            }
            else if(abilityType == 7)
            {
                // Shows the shield effect and sets the shield flag. abilityStep and abilityActive
                // are left unchanged here as well.
                playerScript.shieldStoneParticle.SetActive(true);
                playerScript.sheild = true;
                // Shield duration uses 3 + 3 × level steps. For example, level 4 gives 15 and
                // level 5 gives 18. Other levels keep the previous totalAbilityStep.
                if(CloudVariables.importantValues[abilityType] == 1)
                {
                    playerScript.totalAbilityStep = 6;
                }
                else if(CloudVariables.importantValues[abilityType] == 2)
                {
                    playerScript.totalAbilityStep = 9;
                }
                else if(CloudVariables.importantValues[abilityType] == 3)
                {
                    playerScript.totalAbilityStep = 12;
                }
                else if(CloudVariables.importantValues[abilityType] == 4)
                {
                    playerScript.totalAbilityStep = 15;
                }
                else if(CloudVariables.importantValues[abilityType] == 5)
                {
                    playerScript.totalAbilityStep = 18;
                }
            }
            else if(abilityType == 8)
            {
                // Scans the direct children of board layers 0, 1 and 2 and drops a marker on every
                // tile whose threatCount is above zero. Each child must carry a TileScript, or
                // GetComponent returns null and the threatCount read throws.
                GameObject marker;
                foreach(Transform child in playerScript.gameManager.scrollingBoardScript.layers[0])
                {
                    if(child.GetComponent<TileScript>().threatCount > 0)
                    {
                        marker = Instantiate(threatTileObject, child.position + new Vector3(0,.13f,0), threatTileObject.transform.rotation);
                        // Markers are added to gameManager.spawnedObjects so the manager keeps a
                        // reference to them alongside its other spawned objects.
                        playerScript.gameManager.spawnedObjects.Add(marker);
                    }
                }
                foreach(Transform child in playerScript.gameManager.scrollingBoardScript.layers[1])
                {
                    if(child.GetComponent<TileScript>().threatCount > 0)
                    {
                        // The middle layer uses a 0.15 vertical offset, while layers 0 and 2 use
                        // 0.13.
                        marker = Instantiate(threatTileObject, child.position + new Vector3(0,.15f,0), threatTileObject.transform.rotation);
                        playerScript.gameManager.spawnedObjects.Add(marker);
                    }
                }
                foreach(Transform child in playerScript.gameManager.scrollingBoardScript.layers[2])
                {
                    if(child.GetComponent<TileScript>().threatCount > 0)
                    {
                        marker = Instantiate(threatTileObject, child.position + new Vector3(0,.13f,0), threatTileObject.transform.rotation);
                        playerScript.gameManager.spawnedObjects.Add(marker);
                    }
                }
            }
            
            // Reached after every branch, so each pickup applies once. Unity defers the actual
            // destruction to the end of the frame, so the steps above still complete.
            Destroy(gameObject);
        }
    }
}
