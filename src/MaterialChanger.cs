/*
 * Swaps a sprite's shared material on ChangeMaterialEvent and restores its starting material on
 * ResetMaterialEvent. Every instance listens, so one event changes all such sprites at once.
 */
using UnityEngine;

/// <summary>
/// This class holds material for sprite renderer.
/// </summary>
[RequireComponent(typeof(SpriteRenderer))]
public class MaterialChanger : MonoBehaviour {

    private Material _baseMaterial;
    private SpriteRenderer _spriteRenderer;


    private void Awake() {
        _spriteRenderer = GetComponent<SpriteRenderer>();
        // Captured once, so reset returns the material the sprite had at Awake. Assigning
        // sharedMaterial creates no per-renderer copy.
        _baseMaterial = _spriteRenderer.sharedMaterial;
        Events.Instance.AddListener<ChangeMaterialEvent>(HandleChangeMaterial);
        Events.Instance.AddListener<ResetMaterialEvent>(HandleResetMaterial);
    }

    /// <summary>
    /// Listeners stay registered while the object is disabled and are removed only on destroy.
    /// </summary>
    private void OnDestroy() {
        Events.Instance.RemoveListener<ChangeMaterialEvent>(HandleChangeMaterial);
        Events.Instance.RemoveListener<ResetMaterialEvent>(HandleResetMaterial);
    }

    void HandleResetMaterial(ResetMaterialEvent e) {
        _spriteRenderer.sharedMaterial = _baseMaterial;
    }

    void HandleChangeMaterial(ChangeMaterialEvent e) {
        _spriteRenderer.sharedMaterial = e.Material;
    }
}
