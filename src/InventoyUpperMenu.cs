/*
 * Switches the inventory between an effects tab and a collectibles tab. Right input
 * (InputManager.Temari, D or right arrow) shows collectibles, left input (InputManager.Flute, A or
 * left arrow) shows effects; each switch recolours both labels, swaps the panels and, if the new
 * panel's grid has children, asks InventoryItems for a default selection.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class InventoyUpperMenu : MonoBehaviour
{
    private GameObject EffectsPannel, CollectiblesPannel;
    [HideInInspector]
    public bool EffectsSelected = true;
    private Text Effects, Collectibles;
    public InventoryItemsManager InventoryItems;

    public Color Selected;
    public Color Deselected;

    private EventSystem Es;

    void Awake()
    {
        Es = FindObjectOfType<EventSystem>();
        // Panels are found by name two levels up, and the labels below are the second and third
        // children, so the hierarchy must keep that layout.
        EffectsPannel = transform.parent.parent.Find("Effects").gameObject;
        CollectiblesPannel = transform.parent.parent.Find("Collectibles").gameObject;
        Effects = transform.GetChild(1).GetComponent<Text>();
        Collectibles = transform.GetChild(2).GetComponent<Text>();
    }

    void Update()
    {
        // Pressing both directions in one frame does nothing.
        if (InputManager.Temari || Input.GetKeyDown(KeyCode.D) || Input.GetKeyDown(KeyCode.RightArrow))
        {
            if (InputManager.Flute || Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.LeftArrow))
            {
                return;
            }           
        }

        if (EffectsSelected)
        {
            if (InputManager.Temari || Input.GetKeyDown(KeyCode.D) || Input.GetKeyDown(KeyCode.RightArrow))
            {
                // The sound plays only when no collectibles are shown.
                if (InventoryItems.GetShownCollectiblesCount() == 0)
                {
                    AudioManager.AudioManagerInstant.Play("ButtonSelectedInGame");
                }

                EffectsSelected = false;
                Effects.color = Deselected;
                Collectibles.color = Selected;
                CollectiblesPannel.SetActive(true);
                EffectsPannel.SetActive(false);

                if (CollectiblesPannel.transform.GetChild(1).GetChild(0).childCount != 0)
                    InventoryItems.SetDefaultSelected();

            }
        }
        // A plain if, so this also runs in the frame of a right switch, but the early return above
        // has already excluded a left input then.
        if (!EffectsSelected)
        {
            if (InputManager.Flute || Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.LeftArrow))
            {
                if (InventoryItems.GetShownEffectsCount() == 0)
                {
                    AudioManager.AudioManagerInstant.Play("ButtonSelectedInGame");
                }

                EffectsSelected = true;
                Effects.color = Selected;
                Collectibles.color = Deselected;
                EffectsPannel.SetActive(true);
                CollectiblesPannel.SetActive(false);

                if (EffectsPannel.transform.GetChild(0).GetChild(0).childCount != 0)
                    InventoryItems.SetDefaultSelected();
            }
        }
    }
}
