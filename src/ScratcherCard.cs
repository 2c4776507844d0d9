/*
 * Wraps a Unity card object and its named child objects so callers can set its title, reward icon,
 * lock state and candy price through properties whose setters update those children at once. The
 * constructor looks up the children by name, and the setters rely on those references.
 */
using UnityEngine;

public class ScratcherCard {

	public GameObject cardGO;
	TextMesh text;
	TextMesh priceText;
	public GameObject scratchBG;
	GameObject lockImg;
	public GameObject rewardImgCoins;
	public GameObject rewardImgCandy;
	Animation animation;
	Sprite sprite;
	public bool Scratched;
	bool isDummy;
	RewardType rewardType;
	public int rewardValue;
	bool locked;
	public bool candyPaid;

	int candyRequiredToUnlock;
	public int CandyRequiredToUnlock
	{
		get {
			return candyRequiredToUnlock;
		}
		set {
			candyRequiredToUnlock = value;
			// Zero or less marks the card as paid and leaves the price text unchanged; 3 clears
			// candyPaid and shows "Play with 3".
			if(value > 0)
			{
				candyPaid = false;
				priceText.text = "Play with "+value;
			}
			else
			{
				candyPaid = true;
			}
		}
	}

	public RewardType RewardType
	{
		get {
			return rewardType;
		}
		set {
			rewardType = value;
			// Only Coins and Candy switch icons; any other value is stored but leaves both images
			// as they were.
			if(value == RewardType.Coins)
			{
				rewardImgCoins.SetActive(true);
				rewardImgCandy.SetActive(false);
			}
			else if(value == RewardType.Candy)
			{
				rewardImgCoins.SetActive(false);
				rewardImgCandy.SetActive(true);
			}
		}
	
	}

	public bool Locked {get{return locked;}
		set {
			locked = value;
			lockImg.SetActive(value);
			// Unlocking plays the default animation only if the card has an Animation component;
			// locking plays nothing.
			if(!value && animation)
				animation.Play();
		}
	}
                 

	public ScratcherCard(GameObject CardGO, Texture2D MainTexture, bool IsDummy = false)
	{
		cardGO = CardGO;

		text = cardGO.transform.FindChild("TitleText").gameObject.GetComponent<TextMesh>();
		scratchBG = cardGO.transform.FindChild("ScratchArea").gameObject;
		lockImg = cardGO.transform.FindChild("LockImage").gameObject;
		rewardImgCoins = cardGO.transform.FindChild("CoinsImage").gameObject;
		rewardImgCandy = cardGO.transform.FindChild("CandyImage").gameObject;
		priceText = cardGO.transform.FindChild("CandyRequiredText").gameObject.GetComponent<TextMesh>();
		animation = cardGO.GetComponent<Animation>();

		Scratched = false;
		locked = false;
		// The property setter turns the coins image on; the SetActive calls below hide both reward
		// images again.
		RewardType = RewardType.Coins;
		rewardValue = 0;

		scratchBG.SetActive(true);
		lockImg.SetActive(false);
		rewardImgCandy.SetActive(false);
		rewardImgCoins.SetActive(false);

		// Dummy cards keep the existing background sprite and never read MainTexture.
		if(!IsDummy)
		{
			Rect r = new Rect(0, 0, MainTexture.width, MainTexture.height);
			sprite = Sprite.Create(MainTexture, r, new Vector2(0.5f, 0.5f));
			scratchBG.transform.FindChild("BG").gameObject.GetComponent<SpriteRenderer>().sprite = sprite;
		}
	}

	public void setText(string Text)
	{
		text.text = Text;
	}

	public string getText()
	{
		return text.text;
	}

	public void ToggleScratchBG(bool Show)
	{
	}

	public void ChangeSprite(Texture2D newTex)
	{
		Rect r = new Rect(0, 0, newTex.width, newTex.height);
		// The sprite covers the whole texture with a centred pivot, as in the constructor.
		sprite = Sprite.Create(newTex, r, new Vector2(0.5f, 0.5f));
		scratchBG.transform.FindChild("BG").gameObject.GetComponent<SpriteRenderer>().sprite = sprite;
	}
}
