/*
 * Shows how many team members belong to each character class as a row of triangle images, each a
 * black shadow copy paired with a colored copy. Counts live in histogram, indexed by the position
 * of each CharacterStats.Class value. Every change rebuilds all the images.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CharacterClassesView : MonoBehaviour {

	public Image characterClassPrefab;

	[SerializeField]
	private Transform _colorObj;
	[SerializeField]
	private Transform _shadowObj;

	[SerializeField]
	private float _widthTriangleSize = 45f;

	/// <summary>
	/// Holds one counter per Class value, in enum declaration order.
	/// </summary>
	private int[] histogram = new int[System.Enum.GetValues(typeof(CharacterStats.Class)).Length];

	private List<GameObject> _shadowChildren = new List<GameObject>();
	private List<GameObject> _colorChildren = new List<GameObject>();

	public void reset() {
		for (int i = 0; i != histogram.Length; i++) {
			histogram[i] = 0;
		}
		set(histogram);
	}

	public void set(CharacterStats.Class classFlags, bool remove=false) {
		int iClass = 0;
		foreach (CharacterStats.Class c in System.Enum.GetValues(typeof(CharacterStats.Class))) {
			if ((classFlags & c) != CharacterStats.Class.NONE) {
				// A unit with several class flags counts once in each of its classes; remove
				// subtracts the same amounts.
				histogram[iClass] += remove ? -1 : 1;
			}
			iClass++;
		}
		set(histogram);
	}

	public void set(int[] classesHistogram) {
		// Old images are destroyed and the lists cleared before the rebuild, so repeated calls do
		// not pile up.
		foreach (var c in _colorChildren) {
			Destroy(c);
		}
		_colorChildren.Clear();
		foreach (var c in _shadowChildren) {
			Destroy(c);
		}
		_shadowChildren.Clear();
		var scale = Vector3.one;
		var invy = -1f;		
		for (int iClass = 0; iClass != classesHistogram.Length; iClass++) {
			var color = CharacterStats.CHARACTER_CLASS_COLORS[iClass];
			for (int i = 0, j = classesHistogram[iClass]; i != j; i++) {
				_shadowChildren.Add(addClass(Color.black, scale, _shadowObj));
				_colorChildren.Add(addClass(color, scale, _colorObj));
				// The flip is not reset between classes, so triangles alternate up and down along
				// the whole row: counts 2 and 1 give y scales 1, -1, 1.
				scale.y *= invy;
			}
		}
	}

	public GameObject addClass(Color color, Vector3 scale, Transform parent) {
		var im = GameObject.Instantiate(characterClassPrefab);
		im.color = color;
		im.transform.SetParent(parent);
		im.transform.localScale = scale;
		// Sets the LayoutElement width so the layout spaces the triangles by _widthTriangleSize.
		im.GetComponent<LayoutElement>().preferredWidth = _widthTriangleSize;
		return im.gameObject;
	}
}
