/*
 * Holds a per-instance id plus two static counters shared by every Bug.
 */
using UnityEngine;

public class Bug : MonoBehaviour {

    public int id;
    public static int bugCount = 0;
    public static int bugMaxEatCount = 10;

}
