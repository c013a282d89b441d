/*
 * Moves the letters train along x by chasing a follow target: drag input places the target at the
 * stop point plus or minus a clamped, scaled drag distance, and each frame Update eases the train
 * toward it and records a velocity. Two TrainLimit triggers block motion toward an end once it is
 * reached, and trigger scripts reset the target or switch following on and off. Other helpers jump
 * the target relative to an object, find letter cars by id and highlight one car's star.
 */
using UnityEngine;

public class Train : MonoBehaviour {

    public Vector3 speed;
    public bool ismoving;

    private GameObject train_follow_target;
    public bool FollowTrainTarget;
    public bool trainTouchMoved;
    public bool trainTouchBegan;
    /// <summary>
    /// The start point of the train.
    /// </summary>
    private GameObject train_stop_point;
    public float smoothSpeed = 0.2f;

    private Vector3 trainlastpos;

    private TrainLimit ttcomp1;
    private TrainLimit ttcomp2;

    private Vector2 basepos = Vector3.zero;
    private Vector2 prevpos = Vector3.zero;

    public AudioClip trainClip;
    private AudioSource audiosource;

    void Awake(){
        // The names must match the scene objects exactly as spelled, including
        // "train-follow-traget", which TrainStopPoint also compares against.
        train_follow_target = HierrachyManager.FindActiveGameObjectWithName ("train-follow-traget");
        train_stop_point = HierrachyManager.FindActiveGameObjectWithName ("train-stop-point");
        ttcomp1 = HierrachyManager.FindActiveGameObjectWithName ("train-limit1").GetComponent<TrainLimit> ();
        ttcomp2 = HierrachyManager.FindActiveGameObjectWithName ("train-limit2").GetComponent<TrainLimit> ();
        audiosource = GetComponent<AudioSource> ();
    }

    void Update(){
        // A reached limit normally blocks following, but the checks below lift the block when the
        // target lies on the side that limit allows. For example, with limit1 reached and the
        // target 5 units left of the stop point, diff is -5 and following continues. Mathf.Sign(0)
        // returns 1, so a target exactly on the stop point counts as the right side.
        bool lback = ttcomp1.reachedlimit || ttcomp2.reachedlimit;
        float diff = train_follow_target.transform.position.x - train_stop_point.transform.position.x;  
        if (Mathf.Sign (diff) == -1 && FollowTrainTarget) {
            if(ttcomp1.reachedlimit == true){
                lback = false;
            }
        }
        if (Mathf.Sign (diff) == 1 && FollowTrainTarget) {
            if(ttcomp2.reachedlimit == true){
                lback = false;
            }
        }
        if (FollowTrainTarget && !lback) {
            trainlastpos = transform.position;

            // The interpolation factor is small, for example 0.2 * 0.016 = 0.0032 per frame. Only
            // x changes, and each frame closes a fraction of the remaining gap.
            float  tmpx =  Mathf.Lerp (transform.position.x, 
                                       train_follow_target.transform.position.x,
                                       smoothSpeed * Time.deltaTime);
            transform.position = new Vector3 (tmpx,transform.position.y,transform.position.z);
            // This is last minus current, so motion to the right gives a negative x.
            // TrainWheelsHandler relies on that sign for wheel direction.
            speed = ((trainlastpos - transform.position) / Time.deltaTime);
        }
    }
    /// <summary>
    /// The sound plays only while trainTouchMoved is false. Both move methods set it true, so later
    /// calls stay silent until something clears it.
    /// </summary>
    public void MoveTrain(bool isright,Vector3 prevpos, Vector3 basepos){
        this.prevpos = (Vector2)prevpos;
        this.basepos = (Vector2)basepos;

        //play train sound
        if (!trainTouchMoved) {
            audiosource.clip = trainClip;
            AudioManager.PlayClip (audiosource);
        }
        if (isright) {
            MoveTrainRight();
        } else {
            MoveTrainLeft();
        }
    }

    void MoveTrainRight(){
        trainTouchMoved = true;
        // The flag is set even when limit1 blocks the move, so the sound stays suppressed either
        // way.
        if (ttcomp1.reachedlimit)return;
        float rescalefactor = 8.0f;
        // The drag length is capped at 15 and scaled by 8, so the target can sit at most 120 units
        // right of the stop point. For example, a drag of 2.5 places it at stop.x + 20.
        float  distwalked = Mathf.Clamp(Mathf.Abs(Vector2.Distance(prevpos, basepos)),0.0f,15.0f);
        train_follow_target.transform.position = new Vector3 (train_stop_point.transform.position.x + distwalked * rescalefactor, 
                                                                train_follow_target.transform.position.y,
                                                                train_follow_target.transform.position.z);
    }
    void MoveTrainLeft(){
        trainTouchMoved = true;
        // Leftward moves are blocked by limit2, mirroring the rightward check on limit1.
        if (ttcomp2.reachedlimit)return;
        float rescalefactor = 8.0f;
        float  distwalked = Mathf.Clamp(Mathf.Abs(Vector2.Distance(prevpos, basepos)),0.0f,15.0f);
        train_follow_target.transform.position = new Vector3 (train_stop_point.transform.position.x - distwalked * rescalefactor, 
                                                              train_follow_target.transform.position.y,
                                                              train_follow_target.transform.position.z);
    }
    /// <summary>
    /// Moves the train to target gameobject.
    /// </summary>
    /// <param name="ob">Ob.</param>
    public void MoveTrainToTarget(GameObject ob){
        // The offset is measured from train-limit1. If it is positive, the target goes that far
        // left of the stop point. Otherwise the follow target's collider width is subtracted
        // first: distance -3 with width 2 gives stop.x + 5.
        float distance = ob.transform.position.x -  HierrachyManager.FindActiveGameObjectWithName ("train-limit1").transform.position.x;
        Vector3 trainpos = train_follow_target.transform.position;
        if(Mathf.Sign(distance) == 1){
            train_follow_target.transform.position = new Vector3(train_stop_point.transform.position.x  - distance,trainpos.y,trainpos.z);
        } else {
            train_follow_target.transform.position = new Vector3(train_stop_point.transform.position.x  -
                                                             (distance - train_follow_target.GetComponent<BoxCollider>().size.x),trainpos.y,trainpos.z);
        }

        // This triples the easing rate used by Update. Nothing in this class sets it back to 0.2.
        smoothSpeed = 0.6f;

    }

    public void Resettrain_follow_target(){
        // Placing the target on the stop point lets TrainStopPoint's trigger stop the following.
        train_follow_target.transform.position = train_stop_point.transform.position;
    }

    /// <summary>
    /// Scans the train-letters children in order and returns the first whose TrainLetter id
    /// matches, or null if none does.
    /// </summary>
    public GameObject getLetterTrainById(int id){
        GameObject letters = HierrachyManager.FindActiveGameObjectWithName ("train-letters");
        int childs = letters.transform.childCount;
        for (int i = 0; i < childs; i++) {
            GameObject go =  letters.transform.GetChild(i).gameObject;
            TrainLetter tl = go.GetComponent<TrainLetter>();
            if(tl.id  == id){
                return go;
            }
        }
        return null;
    }
    /// <summary>
    /// Children without a TrainLetter are skipped. Each remaining child needs a direct "star" child
    /// with a SpriteRenderer. The matching id gets full alpha and every other star gets the lower
    /// alpha.
    /// </summary>
    public void TurnTrainPartStarAlphaOn(int id){
        GameObject letters = HierrachyManager.FindActiveGameObjectWithName ("train-letters");
        int childs = letters.transform.childCount;
        GameObject letter;
        for (int i = 0; i < childs; i++) {
            GameObject go =  letters.transform.GetChild(i).gameObject;
            TrainLetter tl = go.GetComponent<TrainLetter>();
            if(tl != null){
                letter = HierrachyManager.getDirectChild(go,"star");
                SpriteRenderer spr = letter.GetComponent<SpriteRenderer>();
                Color c = spr.color;
                float maxalph = 1.0f;
                float minalph = 0.39215687f;
                if(tl.id == id){
                    c.a = maxalph;
                } else{
                    c.a = minalph;
                }
                spr.color = c;
            }
        }
    }


}
