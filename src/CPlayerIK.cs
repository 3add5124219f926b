using UnityEngine;

/// <summary>
/// Drives both hands toward one world point so the arms follow the aim; the rotation weights stay
/// at zero.
/// </summary>
[RequireComponent (typeof (Animator))]
public class CPlayerIK : MonoBehaviour 
{
	protected Animator animator;
	
	public bool ikActive = false;
	public Transform rightHandObj = null;
	public Transform lookObj = null;
	public Vector3 target = Vector3.zero;
	
	void Start () 
	{
		animator = GetComponent<Animator>();
	}
	
	//a callback for calculating IK
	void OnAnimatorIK()
	{		
		// The Animator is cached in Start, so IK callbacks that come earlier do nothing.
		if(animator) 
		{			
			//if the IK is active, set the position of both hands directly to the goal. 
			if(ikActive) 
			{
				// Set the look target position, if one has been assigned
				if(lookObj != null) 
				{
					animator.SetLookAtWeight(1.0f);
					animator.SetLookAtPosition(lookObj.position);
				}				
				
                // Both hands get the same target position, so two-handed weapons point at it.
                animator.SetIKPositionWeight (AvatarIKGoal.RightHand, 1);
                animator.SetIKPosition(AvatarIKGoal.RightHand, target);

                animator.SetIKPositionWeight (AvatarIKGoal.LeftHand, 1);
                animator.SetIKPosition(AvatarIKGoal.LeftHand, target);

                animator.SetIKRotationWeight(AvatarIKGoal.RightHand, 0);
                animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, 0);
            }         
            //if the IK is not active, set both hands and the look back to the original position
            else 
			{
				animator.SetIKPositionWeight(AvatarIKGoal.RightHand,0);
                animator.SetIKRotationWeight(AvatarIKGoal.RightHand, 0);
                animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, 0);
                animator.SetLookAtWeight(0);
            } 

        }
	}    
}
