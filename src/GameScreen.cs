/*
 * Base class for menu screens: Awake caches the Menu singleton and indexes child MultiStateButtons
 * by GameObject name, and subclasses supply input handling and four show and hide transitions.
 */
using System.Collections.Generic;
using UnityEngine;

public class RaycastConstraints {
	/// <summary>
	/// ~0 sets every bit, so by default a raycast may hit any layer.
	/// </summary>
	public LayerMask layerMask = ~(0x0);
	public Transform transform;
}

public abstract class GameScreen : MonoBehaviour {

	protected Menu menu;
    protected Dictionary<string, MultiStateButton> multiStateButtons;
    
    virtual public void Awake()
    {
        menu = Menu.GetInstance();

        // Only buttons on active objects are found, so subclasses must call base.Awake before
        // indexing multiStateButtons.
        MultiStateButton[] buttons = transform.GetComponentsInChildren<MultiStateButton>();
        multiStateButtons = new Dictionary<string, MultiStateButton>(buttons.Length);

        // dicts!
        foreach (MultiStateButton button in buttons)
        {
            // Two buttons with the same name make Add throw.
            multiStateButtons.Add(button.name, button);
        }
    }

    public abstract GestureTranslator GestureTranslator { get; }

    public abstract RaycastConstraints ProcessInput(InputAction action, object target, Vector3 worldCoords, Vector3 screenCoords);
    
	// start of animation
	public abstract void Show();
	// start of animation
	public abstract void Unshow();
	
	public abstract void HideAndReset();

    public abstract void ToStartState();
}
