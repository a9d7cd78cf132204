/*
 * Fans animator parameter changes out to every Animator under the object, so one call drives
 * several animated parts at once. Awake gathers and enables those animators, and each Set method
 * then loops over the array, naming the parameter either by string or by hashed id.
 */
using UnityEngine;
using PROTOTYPE;

public class MultiAnimators : MonoBehaviour
{
    public Animator[] Animators;

    // Use this for initialization
    private void Awake()
    {
        // Replaces any array assigned in the Inspector with the animators on this object and its
        // active children.
        Animators = GetComponentsInChildren<Animator>();

        for (int i = 0; i < Animators.Length; i++)
        {
            if (Animators[i] != null)
            {
                Animators[i].enabled = true;
            }
        }
    }

    public void SetFloat(string name, float value)
    {
        // Each setter relies on Awake having filled the array first; the string and int overloads
        // differ only in how the parameter is named.
        foreach (Animator anim in Animators)
        {
            anim.SetFloat(name, value);
        }
    }

    public void SetFloat(int id, float value)
    {
        foreach (Animator anim in Animators)
        {
            anim.SetFloat(id, value);
        }
    }

    public void SetBool(string name, bool value)
    {
        foreach (Animator anim in Animators)
        {
            anim.SetBool(name, value);
        }
    }

    public void SetBool(int id, bool value)
    {
        foreach (Animator anim in Animators)
        {
            anim.SetBool(id, value);
        }
    }

    public void SetInteger(string name, int value)
    {
        foreach (Animator anim in Animators)
        {
            anim.SetInteger(name, value);
        }
    }

    public void SetInteger(int id, int value)
    {
        foreach (Animator anim in Animators)
        {
            anim.SetInteger(id, value);
        }
    }

    public void SetTrigger(string name)
    {
        foreach (Animator anim in Animators)
        {
            anim.SetTrigger(name);
        }
    }

    public void SetTrigger(int id)
    {
        foreach (Animator anim in Animators)
        {
            anim.SetTrigger(id);
        }
    }
}

public class UnitAnim : MonoBehaviour
{
    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }
}
