/*
 * Blinks the eyes by toggling each animator's isRunning bool twice, 0.36 seconds apart, then
 * waiting a random 0.5 to 2.5 seconds, looping from Start until eyeAnimators is null.
 */
using UnityEngine;
using System.Collections;

public class ButterFly : MonoBehaviour {

    public bool isSpecial;
    public int id;
    public Animator[] eyeAnimators;

    void Start(){
        StartCoroutine ("PlayEyeAnimation");
    }
    IEnumerator PlayEyeAnimation(){
        bool isRunning = true;
        while (isRunning) {
            if(eyeAnimators == null){
                yield break;
            }
            ChangeAnimation();
            yield return new WaitForSeconds(0.36f);
            ChangeAnimation();
            yield return new WaitForSeconds (Random.Range (0.5f, 2.5f));
        }
    }

    void ChangeAnimation(){
        foreach(Animator anim in eyeAnimators){
            // Flipping the current value means the paired calls restore each animator's original
            // state.
            anim.SetBool("isRunning",!anim.GetBool("isRunning"));
        }
    }
}
