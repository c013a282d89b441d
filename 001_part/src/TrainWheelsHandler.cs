/*
 * Spins every child of this object around z while the Train reports ismoving, taking direction
 * from the sign of Train.speed.x and rate from its magnitude.
 */
using UnityEngine;

public class TrainWheelsHandler : MonoBehaviour {

    public bool trainmoving;
    private Train traincomp;
    public float rotationspeed = 200.0f;
    public enum WheelRotationDirection
    {
        CLOCKWISE,COUNTERWISE
    }
    private WheelRotationDirection wheeldirection;

    void Start(){
        traincomp = HierrachyManager.FindActiveGameObjectWithName ("letters-train").GetComponent<Train> ();
    }

    void Update(){
        if (!traincomp.ismoving) {
            return;
        }
        // Because Train.speed is last minus current position, a train moving right yields negative
        // x and clockwise wheels. Mathf.Sign(0) is 1, so zero speed counts as counterclockwise.
        if(Mathf.Sign(traincomp.speed.x) == -1){
            wheeldirection = WheelRotationDirection.CLOCKWISE;
        }else{
            wheeldirection = WheelRotationDirection.COUNTERWISE;
        }

        int childs = transform.childCount;
        for(int i=0;i<childs;i++){
            GameObject chld = transform.GetChild(i).gameObject;
            Vector3 rotvec = chld.transform.rotation.eulerAngles;
            // Degrees per second scale with speed and are capped at 280. For example, speed 1
            // gives 200, while speed 2 gives 400, clamped to 280.
            float r = Mathf.Clamp(rotationspeed * Mathf.Abs(traincomp.speed.x), 0.0f, 280.0f);
            if(wheeldirection == WheelRotationDirection.COUNTERWISE){    
                rotvec.z += r* Time.deltaTime;
            } else if(wheeldirection == WheelRotationDirection.CLOCKWISE){
                rotvec.z -= r* Time.deltaTime;
            }
            chld.transform.rotation = Quaternion.Euler(rotvec);
        }
    }
}
