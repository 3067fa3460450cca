/*
 * Copies three inspector flags into the Animator's Built, IsUnlocked and IsLocked parameters on
 * every enable; changes made later are not passed on.
 */
using DorlaRia.API;
using UnityEngine;

public class TesterIdleStates : MonoBehaviour
{
    public bool built;
    public bool IsLocked;
    public bool IsUnlocked;
	private Animator anim;

	private void Start ()
    {
        anim = GetComponent<Animator>();
	}

    void OnEnable()
    {
        anim = GetComponent<Animator>();
        anim.SetBool("Built", built);
        anim.SetBool("IsUnlocked", IsUnlocked);
        anim.SetBool("IsLocked", IsLocked);
    }
    
    void Update ()
    {
	}
}
