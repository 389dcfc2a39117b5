/*
 * Keeps the current score, high score, multiplier and coin count, and mirrors each into its label.
 * Setup must run first each round. Once the score passes the stored best, the high-score label
 * turns yellow and follows the score for the rest of the round.
 */
using UnityEngine;

public class ScoreManagerBH : MonoBehaviour {
	public VFX m_VFX;
	public UILabel UI_Score;
	public UILabel UI_Multiplier;
	public UILabel UI_HiScore;
	public UILabel UI_Coins; 
	int i_Score;
	int i_Mult = 1;
	int i_HiScore;
	int i_Coins;
	bool b_Updated;
	
	string str;
	
	public void Setup() {
		b_Updated = false;
		
		i_Score = 0;
		UI_Score.text = "000000";
		UI_HiScore.color = Color.white;
		i_HiScore = PPrefs.GetInt("HighSound", 0);
		str = string.Empty;
		
		// Pads to six digits. For 250 the three checks add three zeros, giving 000250; values of
		// 100 or less use the three-digit format, so 5 becomes 000005.
		if (i_HiScore < 100000)
			str+="0";
		if (i_HiScore < 10000)
			str+="0";
		if (i_HiScore < 1000)
			str+="0";
		if (i_HiScore > 100)
			str+=i_HiScore.ToString();
		else
			str+=i_HiScore.ToString("000");
		UI_HiScore.text = str; 
		
		i_Mult = 1;
		UI_Multiplier.text = string.Empty;
		
		i_Coins = 0;
		UI_Coins.text = i_Coins.ToString();
	}
	
	public void AddPoints(int _i) {
		i_Score += _i;
		
		// The flag latches, so the color change happens only once per Setup.
		if (!b_Updated) {
			if (i_Score > i_HiScore) {
				b_Updated = true;
				UI_HiScore.color = Color.yellow;
			}
		}
		str = string.Empty;
		
		if (i_Score < 100000)
			str+="0";
		if (i_Score < 10000)
			str+="0";
		if (i_Score < 1000)
			str+="0";
		str+= i_Score.ToString("000");
		UI_Score.text = str; 
		
		if (b_Updated) {
			i_HiScore = i_Score;
			UI_HiScore.text = str;
		}
	}
	
	public void SetMultiplier(int _i) {
		i_Mult = _i;
		m_VFX.ShowPoofFX(UI_Multiplier.gameObject, 11);
		UI_Multiplier.text = "x"+i_Mult.ToString();
	}
	
	public void AddCoins(int _i) {
		i_Coins+=_i;
		UI_Coins.text = i_Coins.ToString();
	}
	
	public int GetScore() {
		return i_Score;
	}
	public int GetHiScore() {
		return i_HiScore;
	}
	public bool IsNewHiScore() {
		return b_Updated;
	}
	public int GetMult() {
		return i_Mult;
	}
	public int GetCoins() {
		return i_Coins;
	}
}
