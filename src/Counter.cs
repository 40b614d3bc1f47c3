/*
 * Shows two scores, each on two digit planes whose materials come from numberMaterials by digit.
 * Awake finds the four renderers by child name, so SetByNumbers works only after it and reads its
 * first two values, player 0's then player 1's.
 */
using UnityEngine;
public class Counter : MonoBehaviour
{
	public Material emptyMaterial;

	public Material[] numberMaterials;

	public bool isAligned;

	private MeshRenderer player0_1;

	private MeshRenderer player0_2;

	private MeshRenderer player1_1;

	private MeshRenderer player1_2;

	private void Awake()
	{
		player0_1 = transform.FindChild("player0_1").GetComponent<MeshRenderer>();
		player0_2 = transform.FindChild("player0_2").GetComponent<MeshRenderer>();
		player1_1 = transform.FindChild("player1_1").GetComponent<MeshRenderer>();
		player1_2 = transform.FindChild("player1_2").GetComponent<MeshRenderer>();
	}

	public void SetByNumbers(params int[] goals)
	{
		SetPlanesByNumber(goals[0], player0_1, player0_2, true);
		SetPlanesByNumber(goals[1], player1_1, player1_2, false);
	}

	private void SetPlanesByNumber(int number, MeshRenderer plane1, MeshRenderer plane2, bool left)
	{
		// Scores above 99 show as 99.
		if (number > 99)
		{
			SwitchMaterialIfNeeded(plane1, numberMaterials[9]);
			SwitchMaterialIfNeeded(plane2, numberMaterials[9]);
		}
		else if (number < 10 && isAligned)
		{
			// With isAligned, a single digit goes on plane2 for the left score and plane1 for the
			// right, the other plane empty: 7 on the left shows empty then 7.
			SwitchMaterialIfNeeded(plane1, (!left) ? numberMaterials[number] : emptyMaterial);
			SwitchMaterialIfNeeded(plane2, (!left) ? emptyMaterial : numberMaterials[number]);
		}
		else
		{
			// Tens then units: 42 shows 4 and 2, and 7 shows 0 and 7.
			SwitchMaterialIfNeeded(plane1, numberMaterials[number / 10]);
			SwitchMaterialIfNeeded(plane2, numberMaterials[number % 10]);
		}
	}

	private void SwitchMaterialIfNeeded(MeshRenderer mRenderer, Material mat)
	{
		if (mRenderer.material != mat)
		{
			mRenderer.material = mat;
		}
	}
}
