/*
 * Drives the paged level-select scroller. Start creates one page indicator per page, scroll
 * movement picks the current page, and SetCurrentPage moves the marker, updates the previous and
 * next buttons and saves the page. Page handlers add their transforms to PageTransforms, which
 * NextPage, PrevPage and MoveToPage index by page ID. On first display, SetCurrentPage keeps
 * snapping to the page LevelManager remembers until the scroller reports that page, and only then
 * starts saving page changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelSelectScreenManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so the last instance to wake is the one other scripts reach.
	/// </summary>
	public static LevelSelectScreenManager Instance;

	/// <summary>
	/// Holds one entry per page after Start, and its count is used as the page count for scroll
	/// mapping and button limits.
	/// </summary>
	[HideInInspector]
	public List<UIWidget> IndicatorPositions = new List<UIWidget>();

	/// <summary>
	/// Filled by each page handler's SetValues in call order, so an index here is a page ID only if
	/// pages register in page order.
	/// </summary>
	[HideInInspector]
	public List<Transform> PageTransforms = new List<Transform>();

	public TweenPosition CurrentIndicatorTweener;

	public UIProgressBar PanelScrollProgress;
	public UICenterOnChild PanelScrollCenter;

	public GameObject PreviousPageButton;
	public GameObject NextPageButton;

	public UILabel PreviousPageButtonLabel;
	public UILabel NextPageButtonLabel;

	public Transform MenuTopBarTransform;

	// Page indicator copied once a page, beside the current page marker
	public UIWidget IndicatorTemplate;
	/// <summary>
	/// -1 means no page has been set yet, so NextPage from this state centers page 0.
	/// </summary>
	private int SetPageID = -1;

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		// One indicator a page, in a row starting at the template
		for(int PageID = 0; PageID < LevelManager.Instance.GetTotalPages(); PageID++)
		{
			GameObject Indicator = NGUITools.AddChild(IndicatorTemplate.transform.parent.gameObject, IndicatorTemplate.gameObject);
			Indicator.name = "PageIndicator_" + PageID;
			// Copies are spaced 1.5 template widths apart; with a width of 20, page 3 sits 90
			// units right of the template.
			Indicator.transform.localPosition = IndicatorTemplate.transform.localPosition + new Vector3(PageID * IndicatorTemplate.width * 1.5f, 0f, 0f);
			IndicatorPositions.Add(Indicator.GetComponent<UIWidget>());
		}
		// The template is hidden only after copying, so the copies stay active.
		IndicatorTemplate.gameObject.SetActive(false);
	}

	public void NextPage()
	{
		if(PageTransforms.Count > SetPageID + 1)
		{
			PanelScrollCenter.CenterOn(PageTransforms[SetPageID + 1]);
		}
	}

	public void PrevPage()
	{
		// Stops at page 0, and while nothing is set (-1) it does nothing.
		if(SetPageID - 1 >= 0 && PageTransforms.Count > SetPageID - 1)
		{
			PanelScrollCenter.CenterOn(PageTransforms[SetPageID - 1]);
		}
	}

	public void ScreenScrollMoved()
	{
		// Scroll progress runs 0..1, so with 4 pages a value of 0.6 floors to page 2; a value of
		// exactly 1 is the last page.
		int TestCurrent = Mathf.Min(Mathf.FloorToInt(PanelScrollProgress.value * IndicatorPositions.Count), IndicatorPositions.Count - 1);

		// An empty indicator list gives Min(0, -1) = -1, so this check skips the call.
		if(TestCurrent >= 0 && TestCurrent < IndicatorPositions.Count)
		{
			SetCurrentPage(TestCurrent);
		}
	}

	//sets the page indicator to current page
	public void SetCurrentPage(int PageID)
	{
		// A repeat of the same page is ignored only once the load page has been set, so
		// first-display calls always go through.
		if(PageID == SetPageID && LevelManager.Instance.HasLoadPageBeenSet)
		{
			return;
		}

		SetPageID = PageID;

		// Tweens from the marker's current spot to the new page's indicator, which also restarts a
		// tween already in flight.
		CurrentIndicatorTweener.SetStartToCurrentValue();
		CurrentIndicatorTweener.to = IndicatorPositions[PageID].cachedTransform.localPosition;
		CurrentIndicatorTweener.ResetToBeginning();
		CurrentIndicatorTweener.PlayForward();

		//previous/next buttons
		if(PageID <= 0)
		{
			PreviousPageButton.SetActive(false);
		}
		else
		{
			PreviousPageButton.SetActive(true);
			PreviousPageButtonLabel.text = "< " + GetPageName(PageID - 1);
		}

		if(PageID >= IndicatorPositions.Count - 1)
		{
			NextPageButton.SetActive(false);
		}
		else
		{
			NextPageButton.SetActive(true);
			NextPageButtonLabel.text = GetPageName(PageID + 1) + " >";
		}

		// During first display, each call snaps back to the remembered page, and the flag is set
		// only when the reported page equals it. Saving waits until then, so the initial scroll
		// never overwrites the saved page.
		if(!LevelManager.Instance.HasLoadPageBeenSet)
		{
			MoveToPage(LevelManager.Instance.WantedLoadPageFromMemory);

			if(PageID == LevelManager.Instance.WantedLoadPageFromMemory)
			{
				LevelManager.Instance.HasLoadPageBeenSet = true;
			}
		}
		else
		{
		//save setpageid to memory
			SaveDataManager.Instance.PlayerSettings.LevelSelectPageID = PageID;
			SaveDataManager.Instance.SaveSingle(SaveDataManager.SaveDataTypes.SavedData_Settings);
		}
	}

	//force's the pagescroller to move to a page
	public void MoveToPage(int PageID)
	{
		// Centers with the spring strength at float.MaxValue for this one call, then restores the
		// inspector value so later swipes keep their normal spring.
		float HoldInitialSpringStrength;
		
		HoldInitialSpringStrength = PanelScrollCenter.springStrength;
		PanelScrollCenter.springStrength = float.MaxValue;
		PanelScrollCenter.CenterOn(PageTransforms[PageID]);
		PanelScrollCenter.springStrength = HoldInitialSpringStrength;
	}

	public int GetCurrentPage()
	{
		return SetPageID;
	}

	public string GetPageName()
	{
		return GetPageName(GetCurrentPage());
	}

	public string GetPageName(int PageID)
	{
		// Out-of-range IDs, including -1, return "unknown".
		return (PageID >= 0 && PageID < LevelManager.Instance.PageNames.Count ? LevelManager.Instance.PageNames[PageID].ToLower() : "unknown");
	}

}
