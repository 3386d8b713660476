/*
 * Turns pointer gestures on its object into question navigation and slides the header bars and
 * question panel. OnPointerDown stores the start point and OnPointerUp measures the drag; a mostly
 * horizontal drag longer than dragDistance calls GameControl.control.back for a right swipe or
 * forward for a left one. showMenu flips IsTitleShow, and Update then moves UI, UI2 and the
 * panel's top edge toward the positions captured in Start, or 350 units higher.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TapDetect : MonoBehaviour,IPointerDownHandler,IPointerUpHandler
{
    public GameObject UI;
    public Vector2 UIShowPosition;
    public Vector2 UIHidePosition;

    public GameObject UI2;
    public Vector2 UI2ShowPosition;
    public Vector2 UI2HidePosition;

    public GameObject QuestionPanel;
    public Vector2 QuestionPanelShowPosition;
    public Vector2 QuestionPanelHidePosition;

    public bool IsTitleShow;
 private Vector3 fp;   //First touch position
     private Vector3 lp;   //Last touch position
     /// <summary>
     /// In screen pixels, compared per axis against the drag.
     /// </summary>
     private float dragDistance=50;  //minimum distance for a swipe to be registered

    public Sprite upArrow;
    public Sprite downArrow;

    public void OnPointerDown (PointerEventData eventData)
    {
        fp=eventData.position;
    }
    public void OnPointerUp (PointerEventData eventData)
    {
        lp=eventData.position;
        
        // Example: down at (100,200), up at (30,220): dx is 70, over 50 and larger than dy 20, and
        // x fell, so it is a left swipe that calls forward. Drags that are mostly vertical do
        // nothing.
        if(Mathf.Abs(lp.x-fp.x)>dragDistance||Mathf.Abs(lp.y-fp.y)>dragDistance){//It's a drag
            //check if the drag is vertical or horizontal
            if(Mathf.Abs(lp.x-fp.x)>Mathf.Abs(lp.y-fp.y)){//If the horizontal movement is greater than the vertical movement...
                if((lp.x>fp.x)){  //If the movement was to the right)
						//Right swipe
						GameControl.control.back();
					}else{   //Left swipe
						GameControl.control.forward();
                }
            }
            
        }
        
    }
    public void showMenu()
    {
        IsTitleShow = !IsTitleShow;
        if (IsTitleShow)
        {
            // Looked up by name on every toggle, so a GameObject named "showMenu" must exist.
            GameObject.Find("showMenu").GetComponent<Image>().sprite = upArrow;
        }
        else
        {
            GameObject.Find("showMenu").GetComponent<Image>().sprite = downArrow;
        }

    }
    // Use this for initialization
    void Start()
    {
        // The current layout is recorded as the shown state, so the bars must start in their shown
        // positions; hidden is 350 units higher.
        UI = GameObject.Find("UI");

        UIShowPosition = UI.GetComponent<RectTransform>().localPosition;
        UIHidePosition = new Vector2(UI.GetComponent<RectTransform>().localPosition.x, UI.GetComponent<RectTransform>().localPosition.y + 350); 


        UI2 = GameObject.Find("UI2");
        UI2ShowPosition = UI2.GetComponent<RectTransform>().localPosition;
        UI2HidePosition = new Vector2(UI2.GetComponent<RectTransform>().localPosition.x, UI2.GetComponent<RectTransform>().localPosition.y + 350);  

        QuestionPanel = GameObject.Find("PanelQuestion");
        // The panel moves its top edge through offsetMax rather than its position, so hiding the
        // bars stretches it upward by 350.
        QuestionPanelShowPosition = QuestionPanel.GetComponent<RectTransform>().offsetMax;
        QuestionPanelHidePosition = new Vector2(QuestionPanel.GetComponent<RectTransform>().offsetMax.x, QuestionPanel.GetComponent<RectTransform>().offsetMax.y + 350);  //edge - up 350
        IsTitleShow=true;
    }

    // Update is called once per frame
    void Update()
    {
        if (IsTitleShow)
        {
            // Only y values are compared; all three move at 1000 units per second, so a 350-unit
            // slide takes about 0.35 s, after which the check stops further moves.
            if (UI.GetComponent<RectTransform>().localPosition.y != UIShowPosition.y || UI2.GetComponent<RectTransform>().localPosition.y != UI2ShowPosition.y || QuestionPanel.GetComponent<RectTransform>().offsetMax.y != QuestionPanelShowPosition.y)
            {
                UI.GetComponent<RectTransform>().localPosition = Vector2.MoveTowards(new Vector2(UI.GetComponent<RectTransform>().localPosition.x, UI.GetComponent<RectTransform>().localPosition.y), UIShowPosition, 1000 * Time.deltaTime);           
                UI2.GetComponent<RectTransform>().localPosition = Vector2.MoveTowards(new Vector2(UI2.GetComponent<RectTransform>().localPosition.x, UI2.GetComponent<RectTransform>().localPosition.y), UI2ShowPosition, 1000 * Time.deltaTime);
                QuestionPanel.GetComponent<RectTransform>().offsetMax = Vector2.MoveTowards(new Vector2(QuestionPanel.GetComponent<RectTransform>().offsetMax.x, QuestionPanel.GetComponent<RectTransform>().offsetMax.y), QuestionPanelShowPosition, 1000 * Time.deltaTime);
            }
        }
        if (!IsTitleShow)
        {
            // Toggling mid-slide reverses from wherever the elements currently are.
            if (UI.GetComponent<RectTransform>().localPosition.y != UIHidePosition.y || UI2.GetComponent<RectTransform>().localPosition.y != UI2HidePosition.y || QuestionPanel.GetComponent<RectTransform>().offsetMax.y != QuestionPanelHidePosition.y)
            {
                UI.GetComponent<RectTransform>().localPosition = Vector2.MoveTowards(new Vector2(UI.GetComponent<RectTransform>().localPosition.x, UI.GetComponent<RectTransform>().localPosition.y), UIHidePosition, 1000 * Time.deltaTime);
                UI2.GetComponent<RectTransform>().localPosition = Vector2.MoveTowards(new Vector2(UI2.GetComponent<RectTransform>().localPosition.x, UI2.GetComponent<RectTransform>().localPosition.y), UI2HidePosition, 1000 * Time.deltaTime);
                QuestionPanel.GetComponent<RectTransform>().offsetMax = Vector2.MoveTowards(new Vector2(QuestionPanel.GetComponent<RectTransform>().offsetMax.x, QuestionPanel.GetComponent<RectTransform>().offsetMax.y), QuestionPanelHidePosition, 1000 * Time.deltaTime);
            }
        }
    }
}
