/*
 * Wraps an Animator and an Animation found in the object's children. Parameter changes and play
 * requests go to the Animator, and play names are swapped through a table filled in Start from the
 * key/value pairs set in the inspector. Every forwarding method does nothing when no Animator was
 * found, and speed reads as 1 in that case. Play and Stop return the controller so calls can be
 * chained.
 */
using UnityEngine;
using System.Collections.Generic;

public class CAnimationController : MonoBehaviour {

	private Animator m_pAnimator = null;
	private Animation m_pAnimation;

    [System.Serializable]
    public class CRemappedAnimation
    {
        public string key;
        public string value;
    }

    /// <summary>
    /// Filled in Start and cleared in OnDestroy, and Play looks names up here before playing. A
    /// duplicate key in m_RemappedAnimations makes Dictionary.Add throw, which stops the rest of
    /// Start.
    /// </summary>
    private Dictionary<string, string> m_AnimationRemapper;
    public CRemappedAnimation[] m_RemappedAnimations;

	// Use this for initialization
	void Start () {
	
		if (m_pAnimator == null)
		{
			// get the animator component in our children
			m_pAnimator = this.GetComponentInChildren<Animator>();
		}

        if (m_pAnimation == null)
        {
            // get the animation component in our children
            m_pAnimation = this.GetComponentInChildren<Animation>();
        }

        m_AnimationRemapper = new Dictionary<string, string>();
        foreach (var item in m_RemappedAnimations)
        {
            m_AnimationRemapper.Add(item.key, item.value);
        }
	}

    void OnDestroy()
    {
        m_AnimationRemapper = null;
    }
	
	// Update is called once per frame
	void Update () {
	
		
		
	}

    public float speed
    {
        get
        {
            // get the current speed of the animation clip
            if (m_pAnimator != null)
            {
                return m_pAnimator.speed;
            }
            else
                return 1.0f;
        }

        set
        {
            if (m_pAnimator != null)
            {
                // set the speed of the current animation
                m_pAnimator.speed = value;
            }
        }
    }

	public void SetInteger(string name, int value)
	{
		if (m_pAnimator)
		{
			m_pAnimator.SetInteger(name, value);
		}
	}

	public void SetBool(string name, bool value)
	{
		if (m_pAnimator)
		{
			m_pAnimator.SetBool(name, value);
		}
	}

	public void SetFloat(string name, float value)
	{
		if (m_pAnimator)
		{
			m_pAnimator.SetFloat(name, value);
		}
	}
	
	public void SetFloat(string name, float value, float dampTime, float deltaTime)
	{
		if (m_pAnimator)
		{
			m_pAnimator.SetFloat(name, value, dampTime, deltaTime);
		}
	}


    public CAnimationController Stop()
    {
        // stop the current animation
        if (m_pAnimator != null)
        {
            // Stopping freezes the Animator by zeroing its speed rather than leaving its state,
            // and Play puts the speed back to 1.
            m_pAnimator.speed = 0;
        }
        return this;
    }

    public CAnimationController Play(string animation)
    {       
        // play the given animation
        if (m_pAnimator != null)
        {
            string remappedAnimation;
            // A remapped name wins: with key "run" mapped to "sprint", Play("run") plays "sprint",
            // while names with no entry play as given.
            if (m_AnimationRemapper.TryGetValue(animation, out remappedAnimation))
            {
                m_pAnimator.Play(remappedAnimation);
            }
            else
            {
                m_pAnimator.Play(animation);
            }
            m_pAnimator.speed = 1.0f;
        }
        return this;
    }
}
