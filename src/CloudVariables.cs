/*
 * Static int array shared by all code; ButtonScript shows index 1 as coins.
 */
using UnityEngine;

public class CloudVariables : MonoBehaviour
{
    public static int[] importantValues { get; set; }
}
