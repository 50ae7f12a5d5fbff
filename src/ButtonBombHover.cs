/*
 * Moves a shared bomb image onto this button and swaps which of three smile objects is active when
 * the button is hovered or selected. It parks the image far off-screen with the default smile when
 * the pointer leaves. Play buttons show the yes smile and Quit buttons the no smile.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonBombHover : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, ISelectHandler {
	/// <summary>
	/// Off-screen parking spot for the bomb image while this button is not hovered.
	/// </summary>
	private Vector2 defaultFarPos = new Vector2( 1000.0f, 1000.0f );
	public enum ButtonType{
		Play,
		Quit
	}
	public ButtonType myType;
	public RectTransform bombImage;
	RectTransform myRectTrans;
	public GameObject defaultSmile;
	public GameObject yesSmile;
	public GameObject noSmile;
	Button myButton;
	// Use this for initialization
	void Start () {
		bombImage.anchoredPosition = defaultFarPos;
		myRectTrans = gameObject.GetComponent <RectTransform> ();
		myButton = gameObject.GetComponent <Button> ();
		defaultSmile.SetActive( true );
		yesSmile.SetActive( false );
		noSmile.SetActive( false );
	}

	public void SetBombHover() {
		// Start must have run first so that myRectTrans is set before this position is copied.
		bombImage.anchoredPosition = myRectTrans.anchoredPosition;
		switch ( myType ) {
		case ButtonType.Play:
			defaultSmile.SetActive( false );
			yesSmile.SetActive( true );
			noSmile.SetActive( false );
			break;
		case ButtonType.Quit:
			defaultSmile.SetActive( false );
			yesSmile.SetActive( false );
			noSmile.SetActive( true );
			break;
		}
	}
	
	public void OnSelect( BaseEventData eventData ) {
		SetBombHover ();
	}

    public void OnPointerEnter(PointerEventData eventData) {
		SetBombHover ();
    }
    
    /// <summary>
    /// Only pointer exit resets the image; no deselect handler is implemented, so after keyboard
    /// selection the bomb stays until another button moves it.
    /// </summary>
    public void OnPointerExit(PointerEventData eventData) {
    	bombImage.anchoredPosition = defaultFarPos;
    	defaultSmile.SetActive( true );
    	yesSmile.SetActive( false );
    	noSmile.SetActive( false );
    }
}
