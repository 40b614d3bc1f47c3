/*
 * Swipe control whose elements are copies of prefab, one per entry in materials, each rendered
 * with that material. With useSelectables, random and selected items come from the parallel
 * selectables array instead of the rendered materials.
 */
using UnityEngine;

public class MaterialSwipeControl : SwipeControl {
	
	public bool useSelectables;
	public Material[] selectables;
	
	public Material[] materials;
	public GameObject prefab;
	
	override protected void CreateElements() {
		// One element is built per material, so the check is against the material count. The new
		// array is all null, so each slot falls back to its display material below.
		if (useSelectables && selectables.Length < materials.Length) {
			selectables = new Material[materials.Length];
            Debug.LogError("selectables re-generated in " + gameObject.name);
		}
		
		elements = new Transform[materials.Length];
		for (int i = 0; i < elements.Length; i++) {
			GameObject newMat = (GameObject)Instantiate(prefab, transform.position, Quaternion.identity);
			MeshRenderer mR = newMat.GetComponent<MeshRenderer>();
			mR.material = materials[i];
			newMat.transform.parent = transform;
			elements[i] = newMat.transform;
			
			// Empty slots take the display material, so a partly filled selectables array still
			// yields a value for every element.
			if (useSelectables && selectables[i] == null) {
				selectables[i] = materials[i];
			}
		}
	}
	
	override public object GetRandomItem() {
		if (useSelectables)
			return selectables[Random.Range(0, selectables.Length)];
		else {
            MeshRenderer mr = items[Random.Range(0, items.Length)].GetUnabledGameObject().GetComponent<MeshRenderer>();
			return mr.material;
		}
	}
	
	override public object GetSelectedItem() {
		if (useSelectables) {
			int selected = -1;
			// Finds selectedItem's index in items and returns the selectable at that index.
			for (int i = 0; i < items.Length && selected == -1; i++) {
				if (items[i] == selectedItem)
					selected = i;
			}
			return selectables[selected];
		} else
			return selectedItem.GetUnabledGameObject().GetComponent<MeshRenderer>().material;
	}
}
