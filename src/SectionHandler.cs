using UnityEngine;

public class SectionHandler : MonoBehaviour 
{
    public GameObject[] MySections;
    public int CurrentSection;

    /// <summary>
    /// CurrentSection must index the section that is currently active.
    /// </summary>
    public void MoveToNextSection()
    {
        CurrentSection++;

        // If the current section becomes bigger than our length, debug log and return
        if(CurrentSection >= MySections.Length)
        {
            CurrentSection--;
            Debug.Log("Last section reached!");
            return;
        }
        // Turn on the next object an turn off the old one
        MySections[CurrentSection].SetActive(true);
        // Example: moving from 2 to 3 enables section 3, then disables section 2.
        MySections[CurrentSection - 1].SetActive(false);
    }

    public void MoveToPreviousSection()
    {
        CurrentSection--;
        
        // If the current section becomes smaller than zero, debug log and return
        if(CurrentSection < 0)
        {
            CurrentSection++;
            Debug.Log("First section reached!");
            return;
        }
        // Turn on the previous object an turn off the old one
        MySections[CurrentSection].SetActive(true);
        MySections[CurrentSection + 1].SetActive(false);
    }

    public void MoveToASection(int section)
    {
        // If the index is out ouf bounds
        if(section >= MySections.Length)
        {
            Debug.Log("Not section in this position!");
            return;
        }

        // Turn on the next object an turn off the old one
        MySections[CurrentSection].SetActive(false);
        MySections[section].SetActive(true);
        // Updated last because the line above still needs the old index.
        CurrentSection = section;  
    }
}
