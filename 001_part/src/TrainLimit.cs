using UnityEngine;

/// <summary>
/// Trigger at one end of the track; while reachedlimit is set, Train stops following in that
/// direction.
/// </summary>
public class TrainLimit : MonoBehaviour {

    /// <summary>
    /// LIMIT1 keeps going to train back to initial position. 
    /// LIMIT2 keeps going to train back to the point where it finished parts.
    /// </summary>
    public enum LimitType
    {
        LIMIT1,LIMIT2
    }

    public LimitType limittype;
    public bool reachedlimit;
    private Train traincomp;
    /// <summary>
    /// Only the carriage with this id triggers or clears LIMIT2.
    /// </summary>
    public int lastPartId = 28;
    void Start(){
        traincomp = HierrachyManager.FindActiveGameObjectWithName ("letters-train").GetComponent<Train> ();
    }
    void OnTriggerEnter(Collider col){
        if (limittype == LimitType.LIMIT1) {
            if (col.gameObject.name == "train-pocket") {
                reachedlimit = true;
            }
        } else if (limittype == LimitType.LIMIT2) {
            if (col.gameObject.name == "train-letter") {
                TrainLetter tlcomp = col.gameObject.GetComponent<TrainLetter>();
                if(tlcomp.id == lastPartId){
                    reachedlimit = true;
                }
            } 
        }
        // Snapping the target back to the stop point makes TrainStopPoint stop the train.
        if (reachedlimit) {
            traincomp.Resettrain_follow_target();    
        }
    }
    /// <summary>
    /// Exit clears the flag when the object that set it for this limit type leaves.
    /// </summary>
    void OnTriggerExit(Collider col){
        if (limittype == LimitType.LIMIT2 && col.gameObject.name == "train-letter") {
            TrainLetter tlcomp = col.gameObject.GetComponent<TrainLetter>();
            if(tlcomp.id == lastPartId){
                reachedlimit = false;
            }
        } else if (limittype == LimitType.LIMIT1 && col.gameObject.name == "train-pocket") {
            reachedlimit = false;
        }
    }
}
