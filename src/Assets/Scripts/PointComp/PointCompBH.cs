/*
 * Drives a score progress bar with milestone markers. Awake gathers the child PointLocatorBH
 * markers, and setBar either places them along the background width by score fraction or copies a
 * friend list and sorts it by score. Each addPoints call raises the score and tweens the slider
 * through iTween, whose per-frame updatePerc callback moves the bar and lets checkPerc tick off
 * milestones in order. i_CurrentLocID and f_Percs are shared between setBar and checkPerc, so
 * setBar's score branch must run before points are added.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PointCompBH : MonoBehaviour {

	public PointLocatorBH[] l_Locators;
	public UISlider m_Slider;
	public UISprite m_BG,m_Bar;


	private int i_MyScore=0;
	private float f_MyPerc=0;
	private int i_HighestScore;
	private float[] f_Percs;

	private int i_CurrentLocID=0;

	public bool b_ReachedEnd = false;

	public int currentF = 0;

	private List<FBFriend> l_Friends;
	private List<FBFriend> l_SortedFriends;

	void Awake () {
		l_Locators = gameObject.GetComponentsInChildren<PointLocatorBH>();	
	}



	void Start () {
		setBar(new int[]{100,150,500});
	}

	/// <summary>
	/// The score branch expects at least three scores, with the highest last, and no more scores
	/// than locators. Example: {100,150,500} gives fractions 0.2, 0.3 and 1.0; with a background x
	/// scale of 400, the markers land at x 80, 120 and 400.
	/// </summary>
	public void setBar (int[] _scores, List<FBFriend> _friends = null) {
		if (_friends == null) {
			i_HighestScore = _scores[2];
			f_Percs = new float[]{
				(float) _scores[0]/i_HighestScore,
				(float) _scores[1]/i_HighestScore,
				(float) _scores[2]/i_HighestScore
			};
			for (int i=0;i<_scores.Length;i++) {
				Vector3 p = l_Locators[i].transform.localPosition;
				p.x = (0+(m_BG.transform.localScale.x*f_Percs[i]));
				l_Locators[i].transform.localPosition = p;
			}
		} else {
			// The friend list is copied so later sorting never reorders the caller's list.
			l_Friends = new List<FBFriend>();
			for (int i=0;i<_friends.Count;i++) {
				l_Friends.Add(_friends[i]);
			}

			if (l_SortedFriends == null) {
				l_SortedFriends = new List<FBFriend>();
			}
			l_SortedFriends.Clear();
			currentF = 0;

			if (l_Friends.Count > 0) {
				sortFriends();
			}

		}
	}

	/// <summary>
	/// Recursive insertion sort, one call per friend, building l_SortedFriends from highest to
	/// lowest score. Ties go after existing entries. Example scores 10, 30, 20: [10], then 30 is
	/// inserted at 0 to give [30,10], then 20 is inserted before 10 to give [30,20,10].
	/// </summary>
	private void sortFriends () {
		if (l_SortedFriends.Count == 0) {
			l_SortedFriends.Add(l_Friends[currentF]);

		} else {
			bool fl = false;
			// currentF equals the current sorted count, because each earlier call added exactly
			// one entry.
			for (int i=0;i<currentF;i++) {
				if (l_Friends[currentF].score>l_SortedFriends[i].score) {
					//es mayor
					l_SortedFriends.Insert(i,l_Friends[currentF]);
					fl = true;
					break;
				}
			}
			if (!fl) {
				l_SortedFriends.Add(l_Friends[currentF]);
			}

		}
		currentF ++;
		if (currentF == l_Friends.Count) {
			return;
		}
		sortFriends();
	}

	public void addPoints () {
		// Each call adds 75. With a top score of 500, the first call gives 75/500 = 0.15, and the
		// seventh reaches 525, which is clamped to 1.
		i_MyScore += 75;
		f_MyPerc = (float) i_MyScore/i_HighestScore;
		if (i_MyScore>=i_HighestScore) {
			if (!b_ReachedEnd) {
				b_ReachedEnd = true;
				l_Locators[2].changeAtlas();
			}
			f_MyPerc = 1;
		}
		// The tween runs from the slider's current value, and "updatePerc" is called by name on
		// each frame, so the method name must stay matched.
		if (!b_ReachedEnd) {
			Hashtable args = new Hashtable();
			args.Add("from", m_Slider.sliderValue);
			args.Add("to", f_MyPerc);
			args.Add("time", 0.15f);
			args.Add("onupdate", "updatePerc");
			iTween.ValueTo(gameObject, args);
		} else {
			m_Slider.sliderValue = f_MyPerc;
		}
	}
	public void updatePerc (float val) {
		m_Slider.sliderValue = val;
		checkPerc();
	}
	private void checkPerc () {
		// Advances at most one milestone per update, so markers are checked strictly in order.
		if (m_Slider.sliderValue>=f_Percs[i_CurrentLocID]) {
			l_Locators[i_CurrentLocID].changeAtlas();
			i_CurrentLocID ++;
		}
	}
}
