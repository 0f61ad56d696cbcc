/*
 * Shows one of three prompt objects (PS4, PC, Xbox) to match InputManager.CurrentControllerType,
 * and hides all three while CanvasManager reports a menu open. The prompt is chosen on enable and
 * again when a menu closes. A controller change while no menu opens or closes leaves the current
 * prompt in place.
 */
using UnityEngine;

public class InputPrompt : MonoBehaviour {

    [SerializeField]
    public GameObject ps4Input;
    [SerializeField]
    public GameObject pcInput;
	[SerializeField]
	public GameObject xboxInput;

    //input stuff
    bool isShowingMenu;
    /// <summary>
    /// Holds last frame's menu state, so the objects are toggled only when a menu opens or closes.
    /// Both flags start false, so nothing is hidden until a menu first opens.
    /// </summary>
    bool previousIsShowingMenu;
    CanvasManager CM;

    void Start()
    {
        // With no CanvasManager in the scene, CM stays null and Update never changes the prompts.
        CM = FindObjectOfType<CanvasManager>();
        ShowPrompt();
    }

    private void OnEnable()
    {
        ShowPrompt();
    }

    void Update()
    {
        if (CM != null)
        {
            if(!isShowingMenu && CM.IsMenuOpen())
            {
                isShowingMenu = true;
            } else if(isShowingMenu && !CM.IsMenuOpen())
            {
                isShowingMenu = false;
            }

            if(isShowingMenu != previousIsShowingMenu)
            {
                previousIsShowingMenu = isShowingMenu;
                if (isShowingMenu)
                {
                    ps4Input.SetActive(false);
                    pcInput.SetActive(false);
                    xboxInput.SetActive(false);
                } else
                {
                    ShowPrompt();
                }
                
            }
        }
    }


    void ShowPrompt()
    {
        switch(InputManager.CurrentControllerType)
        {
            case InputManager.ControllerTypes.KeyBoard:
                ps4Input.SetActive(false);
                pcInput.SetActive(true);
				xboxInput.SetActive(false);
				break;

			case InputManager.ControllerTypes.XBOX360:
			case InputManager.ControllerTypes.XboxOne:
				xboxInput.SetActive (true);
				pcInput.SetActive (false);
				ps4Input.SetActive (false);
				break;

			case InputManager.ControllerTypes.PS4:
				pcInput.SetActive (false);
				ps4Input.SetActive (true);
				xboxInput.SetActive (false);
				break;

			default:
				Debug.Log ("< MISSING INPUT SETUP ON " + this.gameObject.name + " > FALLBACK PC INPUT");
				ps4Input.SetActive (false); 
				xboxInput.SetActive (false);
				pcInput.SetActive (true);
				break;
			
        }
    }
}
