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
    /// Reveals one more letter every Delay seconds and redraws all revealed letters as rich text
    /// with the alpha byte after ffffff, each letter's alpha rising one step per pass until the
    /// last letter is opaque.
    /// </summary>
    IEnumerator TextInCR(string m_Text)
    {
        // MaxPosition is the full text length; a text of 5 characters is fully shown after 24
        // passes, 2.4 seconds in all.
        MaxPosition = m_Text.Length;
        m_Letters = new Letters[MaxPosition];
        MyText = GetComponent<Text>();

        int m_CurrentLetter = 0;

        while (MaxPosition > 0 && m_Letters[MaxPosition - 1]?.Transparency != m_Transparency[m_Transparency.Length - 1])
        {
            if (m_CurrentLetter < MaxPosition)
            {
                m_Letters[m_CurrentLetter] = new Letters();
                m_Letters[m_CurrentLetter].Letter = m_Text[m_CurrentLetter];
                m_Letters[m_CurrentLetter].Transparency = m_Transparency[0];
                m_CurrentLetter++;
            }

            MyText.text = "";
            for (int i = 0; i < m_CurrentLetter; i++)
            {
                    int step = System.Array.IndexOf(m_Transparency, m_Letters[i].Transparency);
                    if (step < m_Transparency.Length - 1) m_Letters[i].Transparency = m_Transparency[step + 1];
                    MyText.text += "<color= #ffffff" + m_Letters[i].Transparency + ">" + m_Letters[i].Letter + "</color>";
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
