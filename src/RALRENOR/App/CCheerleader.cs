/*
 * Makes an animated figure alternate between a center pose (0) and random poses. Update counts a
 * timer down. When it runs out, the center pose switches to a random pose held for m_HoldTime, and
 * any other pose returns to center for m_CenterTime.
 */
using UnityEngine;

namespace RALRENOR.App 
{
///----------------------------------------------------------
public class CCheerleader : MonoBehaviour
{
    Animator _animator;
    float    _timeRemaining;
    int      _currentPose;
    int      _previousPose = -1;
    
    public float m_HoldTime = 1f;
    public float m_CenterTime = 1f;
    public int   m_Poses = 4;

///----------------------------------------------------------
void Start ()
{
    _animator = transform.GetComponentInChildren<Animator>();
    // The timer starts at zero, so the first Update already picks a random pose.
    GotoPose(0);
}

///----------------------------------------------------------
void Update ()
{
    _timeRemaining -= Time.deltaTime;
    if (_timeRemaining <= 0) {
        if (_currentPose == 0) {
            // CHOOSE NEW RANDOM POSE:
            do {
                // Range(0, m_Poses) + 1 yields 1 to m_Poses (1–4 for four poses), which keeps 0
                // free for the center pose. The loop rerolls a repeat of the previous pose unless
                // there is only one pose.
                GotoPose ( Random.Range(0, m_Poses) + 1 );
            } while (_currentPose == _previousPose && m_Poses > 1);
            
            _timeRemaining = m_HoldTime;
        }
        else {
            // GOTO CENTER POSE:
            _previousPose = _currentPose;
            GotoPose (0);
            _timeRemaining = m_CenterTime;
        }
    }
}

///----------------------------------------------------------
void GotoPose (int pose)
{
    _animator.SetInteger ("pose", pose);
    _currentPose = pose;
}

///----------------------------------------------------------
}
///----------------------------------------------------------
}
