/*
 * Holds a per-instance id and one static index shared by every BugWord.
 */
using UnityEngine;

public class BugWord : MonoBehaviour {

    public int id;
    public static int currentBugWord = 0;
}
