/*
 * Fetches decks and a range of cards from a web server and builds UI objects for them under one
 * view. getcards clears the view and starts two coroutines at once, one for decks and one for
 * cards with IDs between min and max. Each coroutine splits its response on ';' into records and
 * turns each record into a prefab instance. Records are 'key:value' pairs separated by '|', which
 * GetDataValue picks apart, and each card's picture comes from a further download. opengetCards
 * resets the range, VariableSet scales it, and backOffline hides the panel and reloads local
 * custom cards.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class OnlineScript : MonoBehaviour
{

	public string[] Cards;
	public GameObject cardPrefab;
	public string[] Decks;
	public GameObject deckPrefab;
	public Transform view;
	public GameObject OnlinePanel;
	public GameObject NextSetButton;
	public Text variableSetText;

	/// <summary>
	/// Card ID range for the next request; opengetCards restores 1 and 9, and VariableSet
	/// multiplies both ends.
	/// </summary>
	int min = 1;
	int max = 9;
	private int imageCounter = 1;

	public void opengetCards(){
		min = 1;
		max = 9;
		getcards ();
	}

	public void getcards(){

		if(OnlinePanel.activeSelf==false)
		OnlinePanel.SetActive (true);

		// GetComponentInChildren<Transform> returns view itself, and iterating a Transform visits
		// its direct children, so every deck and card already shown is destroyed before new ones
		// are added.
		foreach(Transform card in view.GetComponentInChildren<Transform>())
		{
			Destroy(card.gameObject);
		}

		// Both requests run at the same time, so deck and card objects can land in the view in
		// either order.
		StartCoroutine (getDeckIterator ());
		StartCoroutine (getcardsIterator (min, max));
	}

	private IEnumerator getDeckIterator(){

		int counter = 0;
		//hier wordt het bestand gehaalt uit de database
		string posturl = "http://cardserver.example/php/DG/getDecks.php";
		WWW deckData = new WWW (posturl);
		yield return deckData;
		string deckDataString = deckData.text;

		// RemoveEmptyEntries drops the empty piece after a trailing ';', which keeps counter equal
		// to each record's index in Decks.
		Decks = deckDataString.Split (new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries);

		foreach(string deckKey in Decks)
			if(!deckKey.Equals(string.Empty))
			{
				CreateDeck(deckKey,counter);
				counter++;
			}
	}

	public void CreateDeck ( string values , int counter)
	{

		//ik haal hier het prefab op en zet de view vast naar een quote hiervan
		GameObject currentDeck = Instantiate(deckPrefab);
		currentDeck.transform.SetParent(view, false);

		//hier zet hij de text on is shower
		OnlineDeck deckscript = currentDeck.GetComponent<OnlineDeck> ();

		// Fields are read from Decks[counter]; Deck_ID: and Amount: must hold integers, or
		// Convert.ToInt32 throws.
		deckscript.deckname = GetDataValue(Decks[counter],"Name:");
		deckscript.id = System.Convert.ToInt32(GetDataValue(Decks[counter],"Deck_ID:"));
		deckscript.amountOfCards = System.Convert.ToInt32(GetDataValue(Decks[counter],"Amount:"));

		deckscript.deckNameText.text = deckscript.deckname;
		deckscript.AmountOfCardsText.text ="Amount of Cards:"+ deckscript.amountOfCards.ToString ();

	}

	private IEnumerator getcardsIterator (int min , int max) {

		//hier wordt het bestand gehaalt uit de database
		string posturl = "http://cardserver.example/php/DG/GetCards.php?minID="+min+"&maxID="+max;
		WWW CardData = new WWW (posturl);
		yield return CardData;

		//het wordt opgezet in een string
		string cardDataString = CardData.text;

		//De en hierna een puntkomma worden gezien als split/scheiding in mijn string!
		Cards = cardDataString.Split (new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries);


		int counter = 0;

		foreach( string cardKey in Cards)
		if(!cardKey.Equals(string.Empty))
		{	
			CreateCard(cardKey,counter);
			counter++;
		}	

		// Nine or more cards in the reply show the button for the next range, so a 1..9 request
		// that returns 9 cards keeps it visible, while 8 or fewer hide it.
		if (counter <= 8)
			NextSetButton.SetActive(false);
		else
			NextSetButton.SetActive (true);
	
	}

	/// <summary>
	/// Returns the text after the first occurrence of index, up to the next '|' or the end of data.
	/// For 'level:2|icon:Action' with 'level:', the text after the key is '2|icon:Action' and the
	/// cut leaves '2'; with 'icon:' no '|' follows, so 'Action' is returned whole.
	/// </summary>
	private string GetDataValue (string data, string index)
	{


		//data = wat hierboven is opgezet in een lang string
		// index = wat je uit de database wilt hebben
		//data.IndexOf("|") >> data wordt bijvoorbeeld& 
		// level:2|icon(hier gaat hij stoppen(doormiddel van de .Remove "|"))
		// hierboven is een voorbeeld en verklaringen voor
		string value = data.Substring (data.IndexOf(index) + index.Length);

		if (value.Contains ("|")) {
			value = value.Remove (value.IndexOf ("|"));
		}

		return value;
	}

	public void CreateCard ( string values , int counter)
	{
		//ik haal hier het prefab op en zet de view vast naar een quote hiervan
		GameObject currentCard = Instantiate(cardPrefab);
		currentCard.transform.SetParent(view, false);

		//hier zet hij de text on is shower
		CardScript cardscript = currentCard.GetComponent<CardScript> ();

		// level: and smTime: must hold integers; the text fields are copied as they stand.
		cardscript.CardLevel =  System.Convert.ToInt32 (GetDataValue (Cards [counter], "level:"));
		cardscript.Type = GetDataValue (Cards [counter],"icon:");
		cardscript.smTime = System.Convert.ToInt32 (GetDataValue (Cards [counter],"smTime:"));
		cardscript.smSucces = GetDataValue (Cards [counter],"smSucces:");
		cardscript.smFailure = GetDataValue (Cards [counter],"smFailure:");
		cardscript.titel = GetDataValue (Cards [counter],"HeaderText:");
		cardscript.detail = GetDataValue (Cards [counter], "BodyText:");

		//hij pakt hier achter een aantal children aan gameobject uit card prefab
		foreach (Transform child in currentCard.GetComponentInChildren<Transform>()) {
		
			// Only direct children of the card prefab are checked, matched by exact name.
			if (child.name == "BackgroundCard") {

				//hij pakt het background/achtergrond icon en neemt dit over!
					GameObject backgroundIcon = child.gameObject;

					// Levels 1 to 5 each load a sprite from Resources; any other level leaves the
					// prefab's background unchanged.
					switch (cardscript.CardLevel) {

				case 1: 

					backgroundIcon.GetComponent<Image>().sprite = Resources.Load<Sprite>("Green");

					break;

				case 2:

						backgroundIcon.GetComponent<Image>().sprite = Resources.Load<Sprite>("Blue");
						Debug.Log ("WERKT NIET");


					break;

				case 3:

							backgroundIcon.GetComponent<Image>().sprite  = Resources.Load<Sprite>("Yellow");


					break;

				case 4: 

							backgroundIcon.GetComponent<Image>().sprite = Resources.Load<Sprite>("Red");


					break;

				case 5: 

							backgroundIcon.GetComponent<Image>().sprite = Resources.Load<Sprite>("Extreme");


					break;
					}
				}

			if(child.name == "HeaderPanel")
			{
					child.gameObject.GetComponentInChildren<Text>().text = GetDataValue(Cards [counter],"HeaderText:");
			}

			if (child.name == "TextPanel") {
				child.gameObject.GetComponentInChildren<Text>().text = GetDataValue(Cards [counter],"BodyText:");
			}

			if (child.name == "IconPanel") {
				// The icon is cleared first, so a type outside the five names below leaves the
				// panel without a sprite. GetComponentInChildren searches the panel itself first,
				// so the lines below set this same Image when the panel has one.
				child.GetComponent<Image>().sprite = null;
					
					string cardType = cardscript.Type;

					if (cardType.Equals("Give Away")) {
						child.gameObject.GetComponentInChildren<Image>().sprite = Resources.Load<Sprite>("give away");
					} else if (cardType.Equals("Action"))
						child.gameObject.GetComponentInChildren<Image>().sprite = Resources.Load<Sprite>("action");
					else if (cardType.Equals("Status")) {
						child.gameObject.GetComponentInChildren<Image>().sprite = Resources.Load<Sprite>("status");
					} else if (cardType.Equals("Minigame")) {
						child.gameObject.GetComponentInChildren<Image>().sprite = Resources.Load<Sprite>("group");
					} else if (cardType.Equals("Secret_Mission")) {

						child.gameObject.GetComponentInChildren<Image>().sprite = Resources.Load<Sprite>("Secret_Mission");
					}
			}
				if(child.name == "ImageMask")
				{
				// DatabaseID: must be numeric for int.Parse; the picture is fetched
				// asynchronously, so the card shows without it until the download ends.
				loadimage(child, int.Parse(GetDataValue(Cards[counter], "DatabaseID:")));
				}
			}
		}

	public void loadimage(Transform cardImageMask, int DtbId)
{
		StartCoroutine(GetCardImage(cardImageMask, DtbId.ToString()));
}
	//doordat gebruik wordt gemaakt van de maskgraphic is te zien dat de card ronde hoeken krijgt
		IEnumerator GetCardImage(Transform t, string cardID)
		{
				// The 4x4 texture is only a starting object; LoadImageIntoTexture replaces its
				// size and pixels with the downloaded PNG.
				Texture2D tex = new Texture2D(4, 4, TextureFormat.RGB24, false); // Create a new Texture2D
				WWW www = new WWW("http://cardserver.example/php/DG/CardPictures/" + cardID + ".png"); // Create a new WWW handler
				yield return www; // Wait for the WWW new download to finish
		www.LoadImageIntoTexture(tex);

		imageCounter++;

			
				t.GetComponent<RawImage>().texture = tex;
	
		// Display the new image
		}

#region variables

	public void VariableSet()
	{
		//pakt de waarde en checked of hij valid is
		int value;
		// TryParse leaves value at 0 for text that is not a number, and the check below treats 0
		// as no change.
		int.TryParse(variableSetText.text, out value);

		if(value != 0)
		{
			// Both ends are scaled from their current values: from 1..9, an input of 2 gives
			// 2..18, and a second 2 gives 4..36.
			min = min * value;
			max = max * value;

			getcards();

		}
	}

	public void backOffline()
	{
		OnlinePanel.SetActive (false);

		// Needs a scene object named DeckEditor with a CardEditor.
		GameObject.Find("DeckEditor").GetComponent<CardEditor>().LoadAllCustomCards();
	}

#endregion

}
