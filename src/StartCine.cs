/*
 * Sets a trigger on an Animator found by name under the "StartCinematic" ancestor, and logs an
 * error when the object or its Animator is missing.
 */
using UnityEngine;
using RALRENOR.Framework;

public class StartCine : MonoBehaviour
{
    public void TriggerAnimation(string animatorAndTrigger)
    {
        // The argument takes the form "objectName:triggerName", such as "Door:Open"; a string
        // without ':' makes the second index throw.
        string[] pairString = animatorAndTrigger.Split(':');
        string animName = pairString[0];
        string trigger = pairString[1];

        Transform childTransform = transform.FindAncestor("StartCinematic").FindChildRecursive(animName);
        if (childTransform != null)
        {
            Animator anim = childTransform.GetComponent<Animator>();
            if (anim != null)
            {
                anim.SetTrigger(trigger);
            }
            else
            {
                Debug.LogError(animName + " does not have an Animator component!");
            }
        }
        else
        {
            Debug.LogError(animName + " not found!");
        }
    }
	
    // Use this for initialization
    void Start()
    {
        
    }
   
    // Update is called once per frame
    void Update()
    {
       
    }
}
