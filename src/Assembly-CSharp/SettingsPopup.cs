using UnityEngine;

/// <summary>
/// Open, Close and checkEnable all act on this object's own active state.
/// </summary>
public class SettingsPopup : MonoBehaviour {

    // function Open called when click Open button.
    public void Open()
    {
        gameObject.SetActive(true);
    }

    // function Close called when click Close button.
    public void Close()
    {
        gameObject.SetActive(false);
    }

    //function checkEnable called when touch button checkEnable.
    public void checkEnable()
    {
        // Toggles on activeSelf, so the result ignores whether a parent is inactive.
        if (gameObject.activeSelf)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
        }

    }
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
