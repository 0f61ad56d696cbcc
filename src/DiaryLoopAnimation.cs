using UnityEngine;

/// <summary>
/// Passes the end of a looping animation on to the diary menu.
/// </summary>
public class DiaryLoopAnimation : MonoBehaviour
{
    private InGameDiaryMenu diaryReference;

    // Start is called before the first frame update
    void Start()
    {
        // Requires a PersistentCanvas object with a child named InGameDiary in the loaded scene at
        // Start.
        this.diaryReference = GameObject.Find("PersistentCanvas").transform.Find("InGameDiary").GetComponent<InGameDiaryMenu>();
    }

	/// <summary>
	/// No code here calls this; it is reached from outside, for example by an animation event.
	/// </summary>
	private void LoopEnd()
	{
        this.diaryReference.LoopEnd();
	}

    // Update is called once per frame
    void Update()
    {
        
    }
}
