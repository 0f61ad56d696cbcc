/*
 * Tracks the last four direction presses and, when CheckMap is called, shows the area whose
 * required sequence matches the end of that history. The direction methods append to
 * WalkedDirection and trim it to four entries. CheckMap walks each NextMap's Directions backwards
 * against the history and swaps the active area on a match. Because every entry is tested, a later
 * match in AccessableMaps replaces an earlier one.
 */
using System.Collections.Generic;
using UnityEngine;

   
/// <summary>
/// An area plus the direction sequence, listed oldest first, that the latest walked steps must
/// equal to reveal that area.
/// </summary>
[System.Serializable]
public class NextMap
{
    public string name;

    public GameObject RelativeArea;

    public List<Direction> Directions = new List<Direction>();

}

public class MapPuzzle : MonoBehaviour
{
    /// <summary>
    /// Current showing area;
    /// </summary>
    public GameObject CurrentArea;

    /// <summary>
    /// List of the area(s) with the direction(s) needed to see it.
    /// </summary>
    public List<NextMap> AccessableMaps = new List<NextMap>();

    /// <summary>
    /// Lsit that keeps track of the directions you walked.
    /// </summary>
    public LinkedList<Direction> WalkedDirection = new LinkedList<Direction>();

    public void North()
    {
        if (CurrentArea.name != "Section_Regular")
        {
            WalkedDirection.AddLast(Direction.Up);
            CheckStackCount();
        }
        else
        {
            WalkedDirection.AddLast(Direction.Up);
            CheckStackCount();
        }

    }

    public void East()
    {
        // Outside the area named Section_Regular, every direction method records Up. Only inside
        // that area are the four directions told apart.
        if (CurrentArea.name != "Section_Regular")
        {
            WalkedDirection.AddLast(Direction.Up);
            CheckStackCount();
        }
        else
        {
            WalkedDirection.AddLast(Direction.Right);
            CheckStackCount();
        }
    }

    public void South()
    {
        if (CurrentArea.name != "Section_Regular")
        {
            WalkedDirection.AddLast(Direction.Up);
            CheckStackCount();
        }
        else
        {
            WalkedDirection.AddLast(Direction.Down);
            CheckStackCount();
        }
    }

    public void West()
    {
        if (CurrentArea.name != "Section_Regular")
        {
            WalkedDirection.AddLast(Direction.Up);
            CheckStackCount();
        }
        else
        {
            WalkedDirection.AddLast(Direction.Left);
            CheckStackCount();
        }
    }

    /// <summary>
    /// Each method adds one entry, so trimming one keeps the history at four at most. For example,
    /// Up, Up, Left, Right followed by Down leaves Up, Left, Right, Down.
    /// </summary>
    private void CheckStackCount()
    {
        if (WalkedDirection.Count > 4)
        {
            WalkedDirection.RemoveFirst();
        }
    }

    public void CheckMap()
    {
        DebugExtension.ClearConsole();
        LinkedListNode<Direction> iteratorNode = WalkedDirection.First;

        string s = string.Empty;
        // The walked sequence is joined into text only for the debug console.
        for (int i = 0; i < WalkedDirection.Count; i++)
        {
            s += iteratorNode.Value.ToString();
            iteratorNode = iteratorNode.Next;
        }
        DebugExtension.ExtendedDebug(s, true, null);

        s = string.Empty;
        for (int i = 0; i < AccessableMaps.Count; i++)
        {
            // Passing Count - 1 compares the last required step with the newest walked step first.
            if (CheckMapRecursively(WalkedDirection.Last, AccessableMaps[i].Directions, AccessableMaps[i].Directions.Count - 1))
            {
                // The check compares names, so an area that is already showing is not hidden and
                // shown again.
                if (CurrentArea.name != AccessableMaps[i].RelativeArea.name)
                {
                    CurrentArea.SetActive(false);
                    CurrentArea = AccessableMaps[i].RelativeArea;
                    CurrentArea.SetActive(true);
                    s = CurrentArea.name;
                }
            }
        }
        DebugExtension.Log(s, "red", true, null);
    }

    public void ClearWalkedDirection()
    {
        WalkedDirection.Clear();
    }

    /// <summary>
    /// Steps back through the history and the required list together, and fails if the history runs
    /// out first. For example, required Left, Down against history Up, Left, Down: Down matches
    /// Down, Left matches Left, i reaches 0, and the result is true.
    /// </summary>
    private bool CheckMapRecursively(LinkedListNode<Direction> walkedDirection, List<Direction> mapDirection, int i = 0)
    {
        if (walkedDirection == null || walkedDirection.Value != mapDirection[i])
        {
            return false;
        }

        if (i == 0)
        {
            return true;
        }

        return CheckMapRecursively(walkedDirection.Previous, mapDirection, i - 1);
    }
}
