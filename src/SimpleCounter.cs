/*
 * Two-digit display that shows a number by swapping materials on child planes number1 and number2,
 * reporting whether anything changed.
 */
using UnityEngine;

public class SimpleCounter : MonoBehaviour {

	public Material emptyMaterial;
	
	public Material[] numberMaterials;
	
	private MeshRenderer number1;
	private MeshRenderer number2;
	
	private void Awake() {
		number1 = transform.FindChild("number1").GetComponent<MeshRenderer>();
		number2 = transform.FindChild("number2").GetComponent<MeshRenderer>();
	}
	
	public bool SetByNumber(int num) {
		return SetPlanesByNumber(num, number1, number2, true);
	}
	
	private bool SetPlanesByNumber(int number, MeshRenderer plane1, MeshRenderer plane2, bool left) {
		bool hasChanged = false;
		// Values above 99 show 99; otherwise 42 selects numberMaterials[4] for the tens plane and
		// [2] for the units, so the array needs ten digit materials.
		if (number > 99) {
			hasChanged = SwitchMaterialIfNeeded(plane1, numberMaterials[9]);
			// The switch is left of || so both planes update even when the first changed.
			hasChanged = SwitchMaterialIfNeeded(plane2, numberMaterials[9]) || hasChanged;
		} else {
			hasChanged = SwitchMaterialIfNeeded(plane1, numberMaterials[number / 10]);
			hasChanged = SwitchMaterialIfNeeded(plane2, numberMaterials[number % 10]) || hasChanged;
		}
		return hasChanged;
	}
	
	private bool SwitchMaterialIfNeeded(MeshRenderer mRenderer, Material mat) {
		if (mRenderer.material != mat) {
			mRenderer.material = mat;
			return true;
		} else {
			return false;
		}			
	}
}
