using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FadeText : MonoBehaviour
{
    public string[] Seq;
    float Delay = 0.1f;
    public bool Write;

    /// <summary>
    /// Alpha steps in hex, from 00 up to FF in about 5% increments, 21 entries.
    /// </summary>
    string[] m_Transparency = new string[] { "00", "0D", "1A", "26", "33", "40", "4D", "59", "66", "73", "80", "8C", "99", "A6", "B3", "BF", "CC", "D9", "E6", "F2", "FF" };

    Text MyText;
    int MaxPosition;


    Letters[] m_Letters;

    public void TextIn(string m_Text)
    {
        StartCoroutine(TextInCR(m_Text));
    }



    /// <summary>
    /// Reveals one more letter every Delay seconds; each pass appends all revealed letters again,
    /// as rich text with the alpha byte before ffffff.
    /// </summary>
    IEnumerator TextInCR(string m_Text)
    {
        // MaxPosition is the full text length; a text of 5 characters gives 5 passes, 0.5 seconds
        // in all.
        MaxPosition = m_Text.Length;
        m_Letters = new Letters[MaxPosition];

        int m_CurrentLetter = 0;

        foreach (char m_Char in m_Text)
        {
            m_Letters[m_CurrentLetter].Letter = m_Char;
            m_Letters[m_CurrentLetter].Transparency = m_Transparency[0];
            m_CurrentLetter++;

            for (int i = 0; i < m_CurrentLetter; i++)
            {
                    MyText.text += "<color= #" + m_Letters[i].Transparency + "ffffff>" + m_Letters[i].Letter + "</color>";
            }

            yield return new WaitForSeconds(Delay);
        }
    }

    class Letters
    {
        public char Letter;
        public string Transparency;
    }

}
