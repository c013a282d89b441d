/*
 * Acts as a trigger at the stop point. When the follow target enters, the train stops following,
 * its speed is zeroed and the target snaps back. When the target leaves, following and motion
 * resume.
 */
using UnityEngine;

public class TrainStopPoint : MonoBehaviour {

    private Train traincomp;

    void Start(){
        traincomp = HierrachyManager.FindActiveGameObjectWithName ("letters-train").GetComponent<Train> ();
    }
    void OnTriggerEnter(Collider col){
        if (col.gameObject.name == "train-follow-traget") {
            traincomp.FollowTrainTarget = false;
            traincomp.ismoving = false;
            traincomp.speed = Vector3.zero;
            traincomp.Resettrain_follow_target();
        }
    }
    void OnTriggerExit(Collider col){
        if (col.gameObject.name == "train-follow-traget") {
            traincomp.FollowTrainTarget = true;
            traincomp.ismoving = true;
        }
    }

}
