/*
 * Moves the camera toward the player plus an offset, but only while the player's z is at or beyond
 * the highest z seen so far, so the camera never follows the player backward.
 */
using UnityEngine;

public class SmoothCameraFollowScript : MonoBehaviour
{
    public Transform playerTransform;
    public Vector3 _cameraOffset;

    [Range(0.01f, 1.0f)]
    public float smoothFactor = 0.5f;

    public float max = -10;
	void LateUpdate()
    {

             // x stays at the offset's x, and each qualifying frame slerps the position toward the
             // target by smoothFactor.
             if(max <= playerTransform.position.z)
        {
            max = playerTransform.position.z;
            Vector3 cameraPosition = playerTransform.position + _cameraOffset;

            Vector3 newPos = new Vector3(_cameraOffset.x, cameraPosition.y, cameraPosition.z);
            transform.localPosition = Vector3.Slerp(transform.localPosition, newPos, smoothFactor);
        }
    }
}
