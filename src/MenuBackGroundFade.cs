/*
 * Cycles the menu background every Delay seconds by fading out the shown entry of Madotsukis and
 * fading in a random other entry. Update measures elapsed time against Time.time and calls
 * FadeRandom. FadeRandom keeps a queue of the two latest indices so that neither of them can be
 * picked next.
 */
using UnityEngine;
using System.Collections.Generic;
[DefaultExecutionOrder(-1)]
public class MenuBackGroundFade : MonoBehaviour
{
    public FadeObjectInOut[] Madotsukis;
    public float Delay = 5; //Seconds
    float m_Timer;
    private int m_CurrentMadotsuki;
    /// <summary>
    /// Holds two distinct indices between calls, and the newest one is m_CurrentMadotsuki.
    /// </summary>
    Queue<int> m_PreviusMadotsuki;
    int[] MadotsukisNumberArray; //Store array here so we dont allocate previus frame
    // Start is called before the first frame update
    void Start()
    {
        m_Timer = Time.time;
        // Sized to the entries left after the two queued indices are excluded, so FadeRandom fills
        // every slot on each call.
        MadotsukisNumberArray = new int[Madotsukis.Length -2];
        m_PreviusMadotsuki = new Queue<int>();

        m_PreviusMadotsuki.Enqueue(m_CurrentMadotsuki);
        m_PreviusMadotsuki.Enqueue(m_CurrentMadotsuki + 1);
        foreach (int i in m_PreviusMadotsuki)
        {
            Debug.Log(i);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(Time.time- m_Timer >= Delay) 
        {
            m_Timer = Time.time;
            FadeRandom();
        }
    }
    public void FadeRandom()
    {
        int j = 0;
        for (int i = 0; i < Madotsukis.Length; i++)
        {
            Debug.Log(m_PreviusMadotsuki.Contains(i));
            if (m_PreviusMadotsuki.Contains(i) == false) 
            {
                MadotsukisNumberArray[j]=i;
                j++;
            }
        }

        Madotsukis[m_CurrentMadotsuki].FadeOut();

        // Example: with five entries and a queue of {0,1}, the candidates are 2, 3 and 4. Picking
        // 3 leaves the queue as {1,3} after the dequeue below.
        m_CurrentMadotsuki = MadotsukisNumberArray[UnityEngine.Random.Range(0, MadotsukisNumberArray.Length)];

        m_PreviusMadotsuki.Enqueue(m_CurrentMadotsuki);
        if (m_PreviusMadotsuki.Count >= 3)
        {
            m_PreviusMadotsuki.Dequeue();
        }
        Madotsukis[m_CurrentMadotsuki].FadeIn();
        foreach (int i in m_PreviusMadotsuki)
        {
            Debug.Log(i);
        }
    }
}
