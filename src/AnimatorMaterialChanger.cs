/*
 * Drives the sibling Animator's "Grayscale" bool from global material events. A change event sets
 * it to true only when the event's material is the shared grayscale material, and a reset event
 * sets it to false. Listeners are added in Awake and removed in OnDestroy.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class AnimatorMaterialChanger : MonoBehaviour
{
    private Animator _anim;

    void Awake()
    {
        _anim = GetComponent<Animator>();

        Events.Instance.AddListener<ChangeMaterialEvent>(HandleChangeMaterial);
        Events.Instance.AddListener<ResetMaterialEvent>(HandleResetMaterial);
    }

    void OnDestroy()
    {
        Events.Instance.RemoveListener<ChangeMaterialEvent>(HandleChangeMaterial);
        Events.Instance.RemoveListener<ResetMaterialEvent>(HandleResetMaterial);
    }

    void HandleResetMaterial(ResetMaterialEvent e)
    {
        _anim.SetBool("Grayscale", false);
    }

    void HandleChangeMaterial(ChangeMaterialEvent e)
    {
        // Any other material leaves the bool unchanged, so a later non-gray change does not undo
        // grayscale; only a reset event does.
        if (e.Material == MonoSingleton<MaterialManager>.Instance.GrayScale)
            _anim.SetBool("Grayscale", true);
    }
}
