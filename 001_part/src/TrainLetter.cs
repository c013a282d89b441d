using UnityEngine;

public class TrainLetter : MonoBehaviour {

    /// <summary>
    /// The train letter id.
    /// </summary>
    public int id;
    /// <summary>
    /// Indicates whether attached to the train or not
    /// </summary>
    public bool isdone;
    /// <summary>
    /// Plain data for one carriage.
    /// </summary>
    public int[] RGBA;


}
