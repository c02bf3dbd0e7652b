/*
 * Drives a pedestrian figure in one of four modes chosen by type: walking back and forth along the
 * numbered children of path (1), seated at point (2), standing at point (3), or frozen idle (4).
 * Walking, seated and standing figures end by walking to the nearest entry of the static
 * possibleTargets list and deactivating their GameObject. That switch is gated by isloaded, which
 * Start sets false and the coroutines only read, so other code must set it true. The three static
 * target collections are shared by every instance and must stay index-aligned, because
 * MoveTowardsDoor reads the same index from each.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class HumanMovement : MonoBehaviour {

    public Animator animator;
    public GameObject path;
    /// <summary>
    /// Mirrors the animator's animint value as used here: 0 idle, 1 walk, 2 sit, 3 sittostand.
    /// </summary>
    public string playingAnim;
    public GameObject[] checkpoints;
    /// <summary>
    /// totalcp is the checkpoint count, nextcp the index being walked to, and increment the current
    /// direction of the back-and-forth walk.
    /// </summary>
    int totalcp;
    int nextcp;
    float speed;
    bool increment;
    public bool isloaded;
    public int type;

    GameObject target;
    public static List<GameObject> possibleTargets=new List<GameObject>();
    public static Vector3[] possibleTargetspos;
    public static Vector3[] possibleTargetsrot;
    Vector3 targetPos,targetRot;
    public float init_y;
    public GameObject point;
    /// <summary>
    /// Static, so it holds only the most recently started Traverse of any instance.
    /// </summary>
    public static Coroutine traverseCoroutine;

    private void Start()
    {
        try
        {
            animator = GetComponent<Animator>();
            animator.speed = 1.5f;
            isloaded = false;
            speed = 0.5f;
            if (type == 1)
            {
                animator.SetInteger("animint", 0);
                playingAnim = "idle";
                WalkingHumanInit();
            }
            else if (type == 2)
            {
                animator.SetInteger("animint", 0);
                playingAnim = "idle";
                SittingHumanInit();
            }
            else if (type == 3)
            {
                StartCoroutine(IdleHumanInit());
            }
            else if (type == 4)
            {
                animator.SetInteger("animint", 0);
                playingAnim = "idle";
                // Removing this component after 0.2 seconds runs OnDestroy, which sets the
                // animator speed to 0 and leaves the figure frozen in its idle pose.
                Destroy(GetComponent<HumanMovement>(), 0.2f);
            }
        }
        catch(Exception e)
        {
            FeatureManager.handleException(e.StackTrace);
        }
        
    }

    private void OnDestroy()
    {
        // Runs when this component or its GameObject is destroyed; setting speed to 0 stops the
        // animator from advancing further.
        animator.SetInteger("animint",0);
        playingAnim = "idle";
        animator.speed = 0;
        animator.StopPlayback();
        
    }

    IEnumerator IdleHumanInit()
    {
        transform.position = point.transform.position;
        transform.rotation = point.transform.rotation;
        // Waits one frame after snapping to point before switching to idle and heading for a
        // target.
        yield return null;
        animator.SetInteger("animint",0);
        playingAnim = "idle";
        StartCoroutine(MoveTowardsDoor());
        yield return null;
    }

    void SittingHumanInit()
    {
        try
        {
            transform.position= point.transform.position;
            transform.rotation = point.transform.rotation;
            animator.SetInteger("animint", 2);
            playingAnim = "sit";
            // MoveTowardsDoor ends at once if possibleTargets is empty or its first entry is null,
            // leaving the figure seated.
            StartCoroutine(MoveTowardsDoor());
        }
        catch(Exception e)
        {
            FeatureManager.handleException(e.StackTrace);
        }
    }

    void WalkingHumanInit()
    {
        try
        {
            nextcp = 0;
            increment = true;
            // GetComponentsInChildren also returns path's own Transform, hence the minus one;
            // checkpoints are found as children named "0", "1", and so on, e.g. 4 children give
            // childNum 5 and indices 0 to 3.
            int childNum = path.GetComponentsInChildren<Transform>().Length;
            checkpoints = new GameObject[childNum - 1];
            for (int i = 0; i < checkpoints.Length; i++)
            {
                checkpoints[i] = path.transform.FindChild("" + i).gameObject;
            }
            // Starts at the nearest checkpoint: with distances 5, 2 and 7 to checkpoints 0, 1 and
            // 2, nextcp becomes 1.
            float mindistance = Vector3.Distance(transform.position, checkpoints[0].transform.position);
            nextcp = 0;
            totalcp = checkpoints.Length;
            for (int i = 1; i < checkpoints.Length; i++)
            {
                if (mindistance > Vector3.Distance(transform.position, checkpoints[i].transform.position))
                {
                    mindistance = Vector3.Distance(transform.position, checkpoints[i].transform.position);
                    nextcp = i;

                }

            }
            traverseCoroutine = StartCoroutine(Traverse(gameObject, checkpoints[nextcp]));
        }
        catch(Exception e)
        {
            FeatureManager.handleException(e.StackTrace);
        }
    }

    //Traveling down the track
    IEnumerator Traverse(GameObject from, GameObject to)
    {
        Quaternion targetRotation = Quaternion.LookRotation(to.transform.position - from.transform.position);
        float lerpfloat = 0.0f;
        yield return null;
        bool check = true;
        // Movement is always along transform.forward, so steering comes only from rotation;
        // lerpfloat grows by 0.02 per frame, so after 50 frames the slerp gives way to LookAt on
        // the checkpoint. The loop ends within 1 unit of the checkpoint, or after the frame in
        // which isloaded is true and targets exist.
        while (Vector3.Distance(gameObject.transform.position, to.transform.position) > 1 && check)
        {
            if (possibleTargets.Count > 0 && isloaded)
            {
                check = false;
            }
            if (animator.GetInteger("animint") != 1)
            {
                animator.SetInteger("animint", 1);
                playingAnim = "walk";
            }
            lerpfloat += 0.02f;
            transform.position += transform.forward * speed * Time.deltaTime;

            if (lerpfloat > 1.0f) { transform.LookAt(to.transform.position); }
            else
                transform.rotation = Quaternion.Slerp(from.transform.rotation, targetRotation, lerpfloat);

            yield return null;
        }

        // Ping-pong order: with 4 checkpoints the sequence is 0, 1, 2, 3, 2, 1, 0, 1, and each end
        // reverses increment.
        if (increment)
        {
            if (nextcp < totalcp - 1)
                nextcp++;
            else
            {
                nextcp--;
                increment = false;
            }
        }
        else
        {
            if (nextcp > 0)
                nextcp--;
            else
            {
                nextcp++;
                increment = true;
            }
        }
        // Before loading the patrol continues; once loaded it leaves for a target only if one
        // exists, otherwise it keeps patrolling.
        if (!isloaded)
        {
            traverseCoroutine = StartCoroutine(Traverse(gameObject, checkpoints[nextcp]));

        }
        else if (possibleTargets.Count > 0)
            StartCoroutine(MoveTowardsDoor());
        else
            traverseCoroutine = StartCoroutine(Traverse(gameObject, checkpoints[nextcp]));

    }

//Moving from center of the track, towards the door.
    IEnumerator MoveTowardsDoor()
    {
        if (possibleTargets.Count > 0 && possibleTargets[0]!=null)
        {
            // Polls every 0.2 seconds until loading completes.
            while (!isloaded)
            {
                yield return new WaitForSeconds(0.2f);
            }
            if (type == 2)
            {
                animator.SetInteger("animint", 3);
                playingAnim = "sittostand";
                // Gives the stand-up animation 1.1 seconds before walking.
                yield return new WaitForSeconds(1.1f);
            }
            // Index 0 seeds the search because the guard above proved it non-null; later null
            // entries are skipped.
            float mindistance = Vector3.Distance(transform.position, possibleTargets[0].transform.position);
            target = possibleTargets[0];
            targetPos = HumanMovement.possibleTargetspos[0];
            targetRot = HumanMovement.possibleTargetsrot[0];

            for (int i = 0; i < possibleTargets.Count; i++)
            {
                if (possibleTargets[i] != null)
                    if (mindistance > Vector3.Distance(transform.position, possibleTargets[i].transform.position))
                    {
                        mindistance = Vector3.Distance(transform.position, possibleTargets[i].transform.position);
                        target = possibleTargets[i];
                        targetPos = HumanMovement.possibleTargetspos[i];
                        targetRot = HumanMovement.possibleTargetsrot[i];
                    }


            }
            
            
            Vector3 targetPosNochange = targetPos;
            // The figure first walks to a point shifted 0.41 to 0.6 units along the target's
            // right, then to the unshifted position, and only then hides.
            targetPos += target.transform.right * UnityEngine.Random.Range(0.41f, 0.6f);//Give some variance to characters in the final position

            while (Vector3.Distance(transform.position, targetPos) > 0.1f)
            {
                //Rotating
                targetPos.y = transform.position.y;
                var rotationTarget = Quaternion.LookRotation((targetPos - transform.position).normalized);
                transform.rotation = Quaternion.Lerp(transform.rotation, rotationTarget, Time.deltaTime * 5);

                //Moving
                transform.position = Vector3.MoveTowards(transform.position, targetPos, Time.deltaTime * speed);
                if (animator.GetInteger("animint") != 1)
                {
                    animator.SetInteger("animint", 1);
                    playingAnim = "walk";
                }


                yield return null;
            }
            targetPos = targetPosNochange;
            while (Vector3.Distance(transform.position, targetPos) > 0.2f)
            {
                //Rotating 
                targetPos.y = transform.position.y;
                var rotationTarget = Quaternion.LookRotation((targetPos - transform.position).normalized);
                transform.rotation = Quaternion.Lerp(transform.rotation, rotationTarget, Time.deltaTime * 5);

                //Moving 
                transform.position = Vector3.MoveTowards(transform.position, targetPos, Time.deltaTime * speed);
                if (animator.GetInteger("animint") != 1)
                {
                    animator.SetInteger("animint", 1);
                    playingAnim = "walk";
                }

                yield return null;
            }
            // Deactivating the GameObject also stops this coroutine.
            gameObject.SetActive(false);
            yield return null;
        }
        
    }

}
