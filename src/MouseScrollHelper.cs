/*
 * Reports pointer entry and exit on its object to LevelSelectionLogic, which stops keyboard list
 * navigation while the pointer is inside.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class MouseScrollHelper : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public LevelSelectionLogic levelSelectionLogic;
    
    public void OnPointerEnter(PointerEventData eventData)
    {
        levelSelectionLogic.mouseOverPanel = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        levelSelectionLogic.mouseOverPanel = false;
    }
}
