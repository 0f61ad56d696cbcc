/*
 * Shows the diary album one level at a time and turns its pages. Subpage 0 is a grid that reuses
 * ImageObjectPool and shows each event image once HasUnlockedEvent reports it. Subpage n from 1 up
 * shows ArtRewardPairs[n - 1], each side once its collectible is obtained. Input moves through
 * subpages with obtained art, then across levels in SelectablePagesOrder order.
 * RefreshProgressShown recomputes SelectedDiaryLevelIndex from SelectedDiaryPages, so navigation
 * sets the level and CurrentSubPage first and refreshes last.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DiaryUnlockablesPageSet : MonoBehaviour
{
	public DiaryUnlockables[] Unlockables;

	public DreamUnlockables.DreamLevel SelectedDiaryPages;

	//It's a list of numerical indexes pointing to the Unlockables array
	public List<int> SelectablePagesOrder;																	
	
	/// <summary>
	/// Index into Unlockables of the level on screen; it is overwritten from SelectedDiaryPages on
	/// each refresh.
	/// </summary>
	private int SelectedDiaryLevelIndex;

	//This is the counter for "sub-pages", that is, those album pages with 4 images in them. This number is only to know what sub-page is open.
	public int CurrentSubPage;																					

	/// <summary>
	/// Position within SelectablePagesOrder, not an index into Unlockables; it is -1 when the shown
	/// level is not in that list.
	/// </summary>
	private int LevelOrderIndex;

	public RawImage[] ImageObjectPool;

	public UnityEngine.UI.Image LeftConceptArtImage;
	public UnityEngine.UI.Image RightConceptArtImage;

	public AudioSource PageAudio;

	/// <summary>
	/// Linear search for the first entry whose Level matches SelectedDiaryPages; with no match it
	/// ends at Unlockables.Length. For levels [SCHOOL, STREET], STREET gives 1 and MALL gives 2. It
	/// also stores the result in SelectedDiaryLevelIndex.
	/// </summary>
	private int GetDiaryLevelIndex()
	{
		SelectedDiaryLevelIndex = 0;
		foreach(DiaryUnlockables unlockable in this.Unlockables)
		{
			if(unlockable.Level == SelectedDiaryPages)
			{
				break;
			}
			SelectedDiaryLevelIndex++;
		}
		return SelectedDiaryLevelIndex;
	}

	/// <summary>
	/// Same search for any level, without touching state; AddLevelInOrder relies on the no-match
	/// result being Unlockables.Length.
	/// </summary>
	public int GetDiaryLevelIndex(DreamUnlockables.DreamLevel level)
	{
		int i = 0;
		foreach (DiaryUnlockables unlockable in this.Unlockables)
		{
			if (unlockable.Level == level)
			{
				break;
			}
			i++;
		}
		return i;
	}

	/// <summary>
	/// Indices at or past the end log an error and return INVALID_LEVEL instead of throwing.
	/// </summary>
	public DreamUnlockables.DreamLevel GetDiaryLevelFromIndex(int index)
	{
		if (index >= this.Unlockables.Length)
		{
			UnityEngine.Debug.LogError("Tried to get the level of a Diary Unlockables entry bigger than the array");
			return DreamUnlockables.DreamLevel.INVALID_LEVEL;
		}

		return this.Unlockables[index].Level;
	}

	private void OnEnable()
	{
		LeftConceptArtImage.gameObject.SetActive(false);
		RightConceptArtImage.gameObject.SetActive(false);
		this.GoToFirst();
		this.RefreshProgressShown();
	}

	/// <summary>
	/// Jumps to the last subpage with obtained art in the current level, or to the grid page when
	/// there is none.
	/// </summary>
	public void GoToLatest()
	{		
		this.CurrentSubPage = this.GetHighestAvailableSubpage();
		this.RefreshProgressShown();
	}
	/// <summary>
	/// Starts at the STREET level's grid page. LevelOrderIndex is found after the refresh, since
	/// drawing does not read it. If STREET is not in SelectablePagesOrder it becomes -1, and once
	/// no later subpage is found GoToNextPage moves to the first listed level.
	/// </summary>
	public void GoToFirst()
	{
		this.CurrentSubPage = 0;
		this.SelectedDiaryPages = DreamUnlockables.DreamLevel.STREET_LEVEL_UNLOCKS;
		this.SelectedDiaryLevelIndex = this.GetDiaryLevelIndex();
		this.RefreshProgressShown();
		this.LevelOrderIndex = this.SelectablePagesOrder.FindIndex(x => x == this.SelectedDiaryLevelIndex);
	}


	// Start is called before the first frame update
	void Start()
	{
		// Checks that the pool can hold the longest event list; a shortfall is only logged, and
		// RefreshProgressShown would then index past the pool.
		int max = 0;


		foreach(DiaryUnlockables unlockables in Unlockables)
		{
			if (unlockables.GetEventsLength() > max)
			{
				max = unlockables.GetEventsLength();
			}

		}

		if (ImageObjectPool.Length < max)
		{

			Debug.LogError("ERROR. Largest diary unlockables list has more elements than available elements in ImageObjectPool.");
		}

		this.RefreshProgressShown();
		
	}

	// Update is called once per frame
	void Update()
	{
		// Next is checked first, so a next and a previous input in the same frame turn forward
		// only.
		if (Input.GetButtonDown("XboxRB") || Input.GetKeyDown(KeyCode.D) || Input.GetKeyDown(KeyCode.RightArrow))
		{
			this.GoToNextPage();
		}
		else if (Input.GetButtonDown("XboxLB") || Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.LeftArrow))
		{
			this.GoToPreviousPage();
		}
	}

	/// <summary>
	/// Draws the current SelectedDiaryPages and CurrentSubPage. Both concept art images start
	/// hidden and are shown again only on a concept art subpage whose collectible is obtained.
	/// </summary>
	public void RefreshProgressShown()
	{
		LeftConceptArtImage.gameObject.SetActive(false);
		RightConceptArtImage.gameObject.SetActive(false);
		// With no selectable levels, every pool image is hidden and nothing else is drawn.
		if(SelectablePagesOrder.Count == 0)
		{
			foreach(RawImage r in this.ImageObjectPool)
			{
				r.gameObject.SetActive(false);
			}
			return;
		}
		this.SelectedDiaryLevelIndex = GetDiaryLevelIndex();
		// A concept-art-only level has no grid page, so its subpage 0 falls to the else branch and
		// shows nothing.
		if (this.CurrentSubPage == 0 && !this.Unlockables[SelectedDiaryLevelIndex].IsOnlyConceptArt )
		{
			this.RightConceptArtImage.gameObject.SetActive(false);
			this.LeftConceptArtImage.gameObject.SetActive(false);
			int i = 0;
			for(; i < this.Unlockables[SelectedDiaryLevelIndex].GetEventsLength(); i++)
			{
				this.ImageObjectPool[i].texture = this.Unlockables[SelectedDiaryLevelIndex].Images[i];
				if(GameManagerScript.Instant == null)
				{
					Debug.LogError("GameManager is NULL inside RefreshProgressShown!");
				}
				if(Unlockables[SelectedDiaryLevelIndex] == null)
                {
					Debug.LogError("Unlockables[" + SelectedDiaryLevelIndex + "] is NULL inside RefreshProgressShown!");
                }
				if(GameManagerScript.Instant.HasUnlockedEvent(Unlockables[SelectedDiaryLevelIndex].GetEvent(i)))
				{
					ImageObjectPool[i].gameObject.SetActive(true);
					
				}
				else
				{
					ImageObjectPool[i].gameObject.SetActive(false);
				}
			}

			for(; i < this.ImageObjectPool.Length; i++)
			{
				this.ImageObjectPool[i].gameObject.SetActive(false);
			}
		}
		else //This is for a sub-page
		{

			// Subpages outside 1..ArtRewardPairs.Length show an empty page. With 3 pairs, subpage
			// 2 maps to subIndex 1 and subpage 4 is out of range.
			if(this.CurrentSubPage < 1 || CurrentSubPage-1 >= Unlockables[SelectedDiaryLevelIndex].ArtRewardPairs.Length)
			{

				this.LeftConceptArtImage.gameObject.SetActive(false);
				this.RightConceptArtImage.gameObject.SetActive(false);
				foreach (RawImage r in this.ImageObjectPool)
				{
					r.gameObject.SetActive(false);
				}
				return;
			}

			int subIndex = this.CurrentSubPage - 1;

			foreach (RawImage r in this.ImageObjectPool)
			{
				r.gameObject.SetActive(false);
			}

			if (Unlockables[SelectedDiaryLevelIndex].ArtRewardPairs[subIndex].LeftConceptArt != null && GameManagerScript.Instant.HasObtainedCollectible(Unlockables[SelectedDiaryLevelIndex].ArtRewardPairs[subIndex].LeftConceptArt.ItemName))
            {
				this.LeftConceptArtImage.sprite = Unlockables[SelectedDiaryLevelIndex].ArtRewardPairs[subIndex].LeftConceptArt.ItemIcon;
				this.LeftConceptArtImage.gameObject.SetActive(true);
			}
			else
            {
				this.LeftConceptArtImage.gameObject.SetActive(false);
			}

			if (Unlockables[SelectedDiaryLevelIndex].ArtRewardPairs[subIndex].RightConceptArt != null && GameManagerScript.Instant.HasObtainedCollectible(Unlockables[SelectedDiaryLevelIndex].ArtRewardPairs[subIndex].RightConceptArt.ItemName))
			{
				this.RightConceptArtImage.sprite = Unlockables[SelectedDiaryLevelIndex].ArtRewardPairs[subIndex].RightConceptArt.ItemIcon;
				this.RightConceptArtImage.gameObject.SetActive(true);

			}
            else
            {
				this.RightConceptArtImage.gameObject.SetActive(false);
			}

		}
	}

	/// <summary>
	/// Scans pairs from array index CurrentSubPage, which is the pair of the following subpage. It
	/// returns the first subpage number with any obtained art, or -1 when none is left. From
	/// subpage 0, with pair 0 empty and pair 1 obtained, it returns 2.
	/// </summary>
	private int GetNextSubPageIndex()
	{

		for (int i = this.CurrentSubPage; i < this.Unlockables[SelectedDiaryLevelIndex].ArtRewardPairs.Length; i++)
		{
			if
				(
				(this.Unlockables[SelectedDiaryLevelIndex].ArtRewardPairs[i].RightConceptArt != null) && GameManagerScript.Instant.HasObtainedCollectible(this.Unlockables[SelectedDiaryLevelIndex].ArtRewardPairs[i].RightConceptArt.ItemName)
				||
				(this.Unlockables[SelectedDiaryLevelIndex].ArtRewardPairs[i].LeftConceptArt != null) && GameManagerScript.Instant.HasObtainedCollectible(this.Unlockables[SelectedDiaryLevelIndex].ArtRewardPairs[i].LeftConceptArt.ItemName)
				)
			{
				//ArtRewardPairs[i] has data
				return (i + 1);
			}
		}
		return -1;
	}

	/// <summary>
	/// Walks subpages from CurrentSubPage - 1 down to 1, checking pair i - 1, and returns the first
	/// with obtained art; 0 means the grid page. From subpage 3, with pair 1 empty and pair 0
	/// obtained, it returns 1.
	/// </summary>
	private int GetPreviousSubPageIndex()
	{
		for (int i = this.CurrentSubPage-1; i > 0; i--)
		{
			if
				(
				(this.Unlockables[SelectedDiaryLevelIndex].ArtRewardPairs[i-1].RightConceptArt != null) && GameManagerScript.Instant.HasObtainedCollectible(this.Unlockables[SelectedDiaryLevelIndex].ArtRewardPairs[i-1].RightConceptArt.ItemName)
				||
				(this.Unlockables[SelectedDiaryLevelIndex].ArtRewardPairs[i-1].LeftConceptArt != null) && GameManagerScript.Instant.HasObtainedCollectible(this.Unlockables[SelectedDiaryLevelIndex].ArtRewardPairs[i-1].LeftConceptArt.ItemName)
				)
			{
				//ArtRewardPairs[i-1] has data
				UnityEngine.Debug.Log("Previous available subpage is " + i + ". Left art exists?" + (Unlockables[SelectedDiaryLevelIndex].ArtRewardPairs[i-1].LeftConceptArt != null) + "Right art exists? " + (Unlockables[SelectedDiaryLevelIndex].ArtRewardPairs[i-1].RightConceptArt != null));
				if (this.Unlockables[SelectedDiaryLevelIndex].ArtRewardPairs[i-1].LeftConceptArt != null)
				{
					UnityEngine.Debug.Log("Left art " + this.Unlockables[SelectedDiaryLevelIndex].ArtRewardPairs[i-1].LeftConceptArt.ItemName + " obtained? " + GameManagerScript.Instant.HasObtainedCollectible(Unlockables[SelectedDiaryLevelIndex].ArtRewardPairs[i-1].LeftConceptArt.ItemName));
				}
				if (this.Unlockables[SelectedDiaryLevelIndex].ArtRewardPairs[i-1].RightConceptArt != null)
				{
					UnityEngine.Debug.Log("Right art " + this.Unlockables[SelectedDiaryLevelIndex].ArtRewardPairs[i-1].RightConceptArt.ItemName + " obtained? " + GameManagerScript.Instant.HasObtainedCollectible(Unlockables[SelectedDiaryLevelIndex].ArtRewardPairs[i-1].RightConceptArt.ItemName));
				}
				return i;
			}
		}
		return 0;
	}

	/// <summary>
	/// Scans pairs from the last one down and returns the highest subpage with obtained art. It
	/// returns 0, the grid page, when nothing is obtained or the level has no pairs.
	/// </summary>
	private int GetHighestAvailableSubpage()
	{
        for (int i = this.Unlockables[SelectedDiaryLevelIndex].ArtRewardPairs.Length - 1; i >= 0; i--)
		{
			if
				(
				(this.Unlockables[SelectedDiaryLevelIndex].ArtRewardPairs[i].RightConceptArt != null) && GameManagerScript.Instant.HasObtainedCollectible(this.Unlockables[SelectedDiaryLevelIndex].ArtRewardPairs[i].RightConceptArt.ItemName)
				||
				(this.Unlockables[SelectedDiaryLevelIndex].ArtRewardPairs[i].LeftConceptArt != null) && GameManagerScript.Instant.HasObtainedCollectible(this.Unlockables[SelectedDiaryLevelIndex].ArtRewardPairs[i].LeftConceptArt.ItemName)
				)
			{
				//ArtRewardPairs[i] has data
				UnityEngine.Debug.Log("Highest available subpage is " + (i + 1) + ". Left art exists?" + (Unlockables[SelectedDiaryLevelIndex].ArtRewardPairs[i].LeftConceptArt != null) + "Right art exists? " + (Unlockables[SelectedDiaryLevelIndex].ArtRewardPairs[i].RightConceptArt != null));
				if (this.Unlockables[SelectedDiaryLevelIndex].ArtRewardPairs[i].LeftConceptArt != null)
                {
					UnityEngine.Debug.Log("Left art " + this.Unlockables[SelectedDiaryLevelIndex].ArtRewardPairs[i].LeftConceptArt.ItemName + " obtained? " + GameManagerScript.Instant.HasObtainedCollectible(Unlockables[SelectedDiaryLevelIndex].ArtRewardPairs[i].LeftConceptArt.ItemName));
                }
				if (this.Unlockables[SelectedDiaryLevelIndex].ArtRewardPairs[i].RightConceptArt != null)
				{
					UnityEngine.Debug.Log("Right art " + this.Unlockables[SelectedDiaryLevelIndex].ArtRewardPairs[i].RightConceptArt.ItemName + " obtained? " + GameManagerScript.Instant.HasObtainedCollectible(Unlockables[SelectedDiaryLevelIndex].ArtRewardPairs[i].RightConceptArt.ItemName));
				}
				return (i + 1);
			}
		}
		return 0;
	}

	/// <summary>
	/// Stays inside the level while a later subpage has obtained art, and otherwise moves to the
	/// next level in SelectablePagesOrder. At the last subpage of the last listed level nothing
	/// changes and no sound plays.
	/// </summary>
	public void GoToNextPage()
	{
		int nextPage = this.GetNextSubPageIndex();
		if (nextPage != -1)
		{
			this.CurrentSubPage = nextPage;
			this.RefreshProgressShown();
			// Stop before Play restarts the page sound from its beginning on quick repeated turns.
			this.PageAudio.Stop();
			this.PageAudio.Play();
		}
		else if (this.LevelOrderIndex + 1 < this.SelectablePagesOrder.Count && this.SelectablePagesOrder.Count > 0 )
		{
			this.LevelOrderIndex++;
			this.SelectedDiaryLevelIndex = this.SelectablePagesOrder[this.LevelOrderIndex];
			this.SelectedDiaryPages = this.Unlockables[this.SelectedDiaryLevelIndex].Level;
			// A concept-art-only level enters at subpage 1, since its subpage 0 would be blank.
			if(Unlockables[SelectedDiaryLevelIndex].IsOnlyConceptArt)
			{
				CurrentSubPage = 1;
			}
			else
			{
				CurrentSubPage = 0;
			}
			this.RefreshProgressShown();
			this.PageAudio.Stop();
			this.PageAudio.Play();
		}
	}

	public void GoToPreviousPage()
	{
		int previousPage = this.GetPreviousSubPageIndex();
		// Stays inside the level from any subpage above 0, unless the target is the grid page of a
		// concept-art-only level. In that case it moves to the previous listed level instead and
		// enters at that level's highest subpage.
		if (this.CurrentSubPage > 0 && !(previousPage==0 && this.Unlockables[SelectedDiaryLevelIndex].IsOnlyConceptArt))
		{
			this.CurrentSubPage = previousPage;
			this.RefreshProgressShown();
			this.PageAudio.Stop();
			this.PageAudio.Play();
		}
		else if ((this.LevelOrderIndex - 1 >= 0) && (this.SelectablePagesOrder.Count>0) )
		{
			this.LevelOrderIndex--;
			this.SelectedDiaryLevelIndex = this.SelectablePagesOrder[this.LevelOrderIndex];
			this.SelectedDiaryPages = this.Unlockables[this.SelectedDiaryLevelIndex].Level;
			this.CurrentSubPage = this.GetHighestAvailableSubpage();
			this.RefreshProgressShown();
			this.PageAudio.Stop();
			this.PageAudio.Play();
		}
	}

	/// <summary>
	/// Appends a level to SelectablePagesOrder and jumps to its highest available subpage. It
	/// returns false, leaving the page unchanged, for INVALID_LEVEL, a level already listed, or one
	/// absent from Unlockables, which GetDiaryLevelIndex reports as Unlockables.Length.
	/// </summary>
	public bool AddLevelInOrder(DreamUnlockables.DreamLevel level)
	{
		if(level == DreamUnlockables.DreamLevel.INVALID_LEVEL)
		{
			return false;
		}
		int newIndex = this.GetDiaryLevelIndex(level);
		bool returnVal = false;

		if(this.SelectablePagesOrder.IndexOf(newIndex) == -1 && newIndex < Unlockables.Length)
		{
			this.SelectablePagesOrder.Add(newIndex);
			returnVal = true;
			this.LevelOrderIndex = this.SelectablePagesOrder.Count-1;
			Debug.Log("Added newIndex: " + newIndex + ", SelectablePagesOrder new size: " + SelectablePagesOrder.Count + " new LevelOrderIndex: " +  LevelOrderIndex);
			// SelectedDiaryPages is set from the argument before the refresh, because
			// RefreshProgressShown recomputes the index from it.
			this.SelectedDiaryLevelIndex = this.SelectablePagesOrder[this.LevelOrderIndex];
			this.SelectedDiaryPages = level;
			this.CurrentSubPage = this.GetHighestAvailableSubpage();
			this.RefreshProgressShown();
		}
		return returnVal;
	}
}
