/*
 * Power-up shop where the player fills a fixed row of slots (a_Sections) from buttons (a_NewPWRs).
 * Button clicks arrive at NewPWRClicked, which either removes an already chosen power-up or adds
 * it if a slot is free and PlayerCoins covers the running total in i_CurrentSpent. Every add or
 * remove ends in CheckAllSections, which recomputes b_Full and b_Empty and the cost label.
 * StartClicked either goes straight to the title's start or stores the picks as PWR1 to PWR3 and
 * asks the profile to deduct coins; DeductFinished then hands control back to
 * TitleBH.StartClicked.
 */
using UnityEngine;

public class ShopBH : MonoBehaviour {

	public TitleBH m_Title;
	public FBProfileBH m_Profile;
	public FaderBH m_Fader;
	public ShopDescBH m_Desc;
	public ExtrasShopBH m_ExtraShop;

	public PWRSectionBH[] a_Sections;
	public ShopPWRBH[] a_NewPWRs;
	public UILabel UI_Cost;
	public UISprite UI_FullArea;
	public ButtonBH BTN_Start;
	public AudioClip a_StartClick,
		a_PWRSelect,
		a_PWRDeselect,
		a_FullArea;

	private int i_CurrentSpent=0;
	private bool b_Full = false,
		b_Empty = true;

	public void Show () {
		Reset();

		// Resets first, then slides the shop to local y 0 after a 0.2 s delay. Hide puts it back
		// at -700.
		iTween.MoveTo(gameObject,iTween.Hash("y",0,"isLocal",true,"time",0.25,"delay",0.2));
	}
	public void Hide () {
		Vector3 v = transform.localPosition;
		v.y = -700;
		transform.localPosition = v;

		gameObject.SetActive(false);
	}
	private void Reset () {
		// Clears the stored picks so a previous round's power-ups stay out unless StartClicked
		// writes them again.
		PPrefs.SetString("PWR1",string.Empty);
		PPrefs.SetString("PWR2",string.Empty);
		PPrefs.SetString("PWR3",string.Empty);
		UI_Cost.transform.parent.gameObject.SetActive(false);
		i_CurrentSpent=0;
		b_Empty = true;
		b_Full = false;
		// ResetSection later indexes a_NewPWRs by a section's i_shopPWRID, so that id is expected
		// to match these indices.
		for (int i=0;i<a_NewPWRs.Length;i++) {
			a_NewPWRs[i].Setup(i);
		}
		for (int i=0;i<a_Sections.Length;i++) {
			a_Sections[i].Reset();
		}

	}

	public void DeductFinished () {
		m_Title.StartClicked();
	}

	//// SHOP
	public void NewPWRClicked (ShopPWRBH _pwr) {
		UpdateDesc(_pwr);

		// A second click on a chosen power-up removes it and refunds its price from the running
		// total instead of adding it twice.
		int i = AlreadySelected(_pwr);
		if (i!=-1) {
			ResetSection(i);
		} else {
			if (b_Full) {
				//fuera, llena
				Statics.PlaySound(UI_FullArea.gameObject,iTween.Hash("audioclip",a_FullArea));
				// Flashes the full-area sprite by fading its alpha from 1 to 0 over 0.25 s through
				// HLingFULL, called by name.
				iTween.ValueTo(gameObject,iTween.Hash("from",1,"to",0,"time",0.25,"onupdate","HLingFULL"));
				_pwr.Deselect();
			} else {
				// The check is cumulative, and coins are only deducted at start. Example: 300
				// coins, 200 already spent, price 150 gives 350 > 300, so it is rejected; a price
				// of 100 is accepted.
				if ((PPrefs.GetInt("PlayerCoins",0)) >= i_CurrentSpent+_pwr.i_Price) {
					//pasa, tengo monedas suficientes
					i_CurrentSpent += _pwr.i_Price;
					AddNewPWRToSection(_pwr);
				} else {
					//fuera, no tengo monedas
					m_Profile.HighlightCoins();
					Statics.PlaySound(UI_FullArea.gameObject,iTween.Hash("audioclip",a_FullArea));
						
					m_ExtraShop.ShowNMC();
					_pwr.Deselect();
				}
			}
		}
	}

	private void HLingFULL (float _f) {
		UI_FullArea.alpha = _f;
	}

	private int AlreadySelected (ShopPWRBH _pwr) {
		string s = _pwr.getName();

		for (int i=0;i<a_Sections.Length;i++) {
			if (a_Sections[i].hasPWR(s)) {
				return i;
			}
		}

		return -1;
	}

	private void AddNewPWRToSection (ShopPWRBH _pwr) {
		// Fills the first empty slot, so a slot freed in the middle is reused before later ones.
		for (int i=0;i<a_Sections.Length;i++) {
			if (a_Sections[i].isEmpty()) {
				a_Sections[i].Setup(_pwr);
				Statics.PlaySound(BTN_Start.gameObject,iTween.Hash("audioclip",a_PWRSelect));
				CheckAllSections();
				if (i == a_Sections.Length-1) {
					b_Full = true;
				}
				break;
			}
		}
	}

	private void UpdateDesc (ShopPWRBH _pwr) {
		m_Desc.Setup(_pwr);
	}

	public void ResetSection (int _i) {
		Statics.PlaySound(BTN_Start.gameObject,iTween.Hash("audioclip",a_PWRDeselect));
		// Price and button index are read from the section before it is reset.
		i_CurrentSpent-= a_Sections[_i].getPrice();
		a_NewPWRs[a_Sections[_i].i_shopPWRID].Deselect();
		a_Sections[_i].Reset();
		b_Full = false;

		CheckAllSections();
	}
	/// <summary>
	/// These fixed-slot helpers reset slots 0 to 2, so they assume at least three sections.
	/// </summary>
	private void My1X () {
		ResetSection(0);
	}
	private void My2X () {
		ResetSection(1);
	}
	private void My3X () {
		ResetSection(2);
	}

	private void CheckAllSections () {
		int i=0;
		for (int s=0;s<a_Sections.Length;s++) {
			if (a_Sections[s].isEmpty()) {
				i++;
			}
		}
		// Example with three sections and one filled: two are empty, so the row is neither full
		// nor empty and the cost label shows the total.
		b_Full = i==0;
		if (i!=a_Sections.Length) {
			//si marca sumar
			b_Empty = false;
			UI_Cost.text = i_CurrentSpent.ToString();
			UI_Cost.transform.parent.gameObject.SetActive(true);
		} else {
			//si marca reset
			b_Empty = true;
			UI_Cost.transform.parent.gameObject.SetActive(false);
		}
	}

	private void StartClicked () {
		Statics.PlaySound(BTN_Start.gameObject,iTween.Hash("audioclip",a_StartClick));

		m_Fader.Toggle(true);
		m_Desc.Hide();
		// Writing PWR1 to PWR3 reads sections 0 to 2, so at least three sections are required.
		if (b_Empty) {
			m_Title.StartClicked();
		} else {
			PPrefs.SetString("PWR1",a_Sections[0].getPWRname());
			PPrefs.SetString("PWR2",a_Sections[1].getPWRname());
			PPrefs.SetString("PWR3",a_Sections[2].getPWRname());
			m_Profile.DeductCoins(i_CurrentSpent);
		}
	}

	private void CloseClicked () {
		// Slides away without resetting; selections are cleared on the next Show.
		iTween.MoveTo(gameObject,iTween.Hash("y",-700,"isLocal",true,"time",0.25));
		m_Title.BackFromShop();
	}
}
