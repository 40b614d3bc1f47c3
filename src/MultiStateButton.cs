/*
 * Maps material names to materials so a button can switch its look by state name, and can also
 * move its object to a no-collision layer and back. Awake first fills the lookup from the
 * renderer's current materials and then adds list entries whose names are not yet present, so
 * renderer materials win on a name clash. The name of the renderer's first material becomes the
 * original state, which callers can replace or restore after a temporary look.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MultiStateButton : MonoBehaviour
{
    public List<Material> materials;
    private Dictionary<string, Material> namedMaterials;
    private MeshRenderer meshRenderer;

   // this is needed so if actual state is overwritten, reverting back will return to the right state 
    private string originalState;
    /// <summary>
    /// Off stores the current layer here and On restores it, so On should follow an Off.
    /// </summary>
    private int oldLayer;

    public void SetOriginalState(string state)
    {
        originalState = state;
        SetToState(originalState);
    }

    public void SetToOriginalState()
    {
        SetToState(originalState);
    }

    public void SetToState(string state)
    {
        // An unknown state name only logs an error and leaves the current material in place.
        if (namedMaterials.ContainsKey(state))
        {
            // Assigning sharedMaterial swaps the referenced asset and does not make a per-renderer
            // material copy.
            meshRenderer.sharedMaterial = namedMaterials[state];
        }
        else
        {
            Debug.LogError("No " + state + " state in " + gameObject.name);
        }
    }

    public void Off()
    {
        oldLayer = gameObject.layer;
        gameObject.layer = LayerMask.NameToLayer("noCollide");
    }

    public void On()
    {
        gameObject.layer = oldLayer;
    }

    private void Awake()
    {
        meshRenderer = GetComponent<MeshRenderer>();
        // This runs in Awake, so SetToOriginalState works before any SetOriginalState call.
        originalState = meshRenderer.sharedMaterial.name;

        namedMaterials = new Dictionary<string, Material>(materials.Count);
        foreach (Material mat in meshRenderer.sharedMaterials)
        {
            // Dictionary.Add throws if two renderer materials have the same name.
            namedMaterials.Add(mat.name, mat);
        }
        foreach (Material mat in materials)
        {
            // Null list entries are logged and skipped, so an empty inspector slot does not stop
            // the lookup from being built.
            if (mat == null)
            {
                Debug.Log(gameObject.name + "!!!" + transform.parent.name);
                continue;
            }
            if (!namedMaterials.ContainsKey(mat.name))
            {
                namedMaterials.Add(mat.name, mat);
            }
        }
    }
}
