/*
 * Lets UI events set an inspector-chosen integer parameter on an Animator, or flip a bool
 * parameter of the same name.
 */
using UnityEngine;

public class SetUIAnim : MonoBehaviour
{
    public string Param;
    public int Value;

    public Animator Anim;

    public void SetAnim()
    {
        Anim.SetInteger(Param, Value);
    }

    public void ToggleAnim()
    {
        if (Anim.GetBool(Param) == false)
        {
            Anim.SetBool(Param, true);
        }
        else
        {
            Anim.SetBool(Param, false);
        }
    }

    public void DEBUG_Reset()
    {
        // Wipes every PlayerPrefs entry before flipping the parameter.
        PlayerPrefs.DeleteAll();
        ToggleAnim();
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
