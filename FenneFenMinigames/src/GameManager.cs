/*
 * Runs a card pair-matching game. Start picks score changes and time from difficulty, then
 * initRound deals a grid sized by roundStats and filled with shuffled pairs of sprites.
 * CardRevealed tracks up to two face-up cards, shows their holograms and starts CheckMatch.
 * CheckMatch scores the pair, turns a mismatch back after half a second and deals the next round
 * once every pair is found.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace FenneFen.Minigames {

  public class GameManager : MonoBehaviour {

    [SerializeField]
    public int difficulty = 1;
    [SerializeField]
    public int roundNb = 1;
    [SerializeField]
    public int score;

    [SerializeField]
    public Card referenceCard;

    [SerializeField]
    public Sprites[] sprites;

    [SerializeField]
    public Image cardContainer;

    private int columnsNb;
    private int rowsNb;
    private int time;
    /// <summary>
    /// Each row is one round: columns, rows, and extra seconds added to the starting time. Every
    /// columns-times-rows product is even, so the cards form whole pairs.
    /// </summary>
    int[,] roundStats = new int[9,3]{
		{6, 2, 0}, 
		{7, 2, 5}, 
		{8, 2, 15}, 
		{8, 2, 15}, 
		{6, 3, 25},
		{6, 3, 25},
    {10, 2, 35},
    {8, 3, 35},
    {10, 3, 50}
		};

    [SerializeField]
    public Image hologram1;
    [SerializeField]
    public Image hologram2;
    [SerializeField]
    public GameObject hologramLight1;
    [SerializeField]
    public GameObject hologramLight2;
    [SerializeField]
    public Canvas canvas;
    private Card firstCardRevealed;
    private Card secondCardRevealed;

    private int scoreForMatch;
    private int scoreForMismatch;
    private int startingTime;
    private int matchFound;
    [SerializeField]
    public HoloScramble.HSTimer TimerObject;

    [System.Serializable]
    public struct Sprites {
      public string id;
      public Sprite sprite;
      public Sprite hologram;
      public string fullName;
    }

    void Start(){

      // Only 0, 1 and 2 set values; any other difficulty leaves score changes and starting time at
      // zero.
      switch (difficulty)
      {
        case 0:
          scoreForMatch = 500;
          scoreForMismatch = -50;
          startingTime = 60;
          break;
        case 1:
          scoreForMatch = 650;
          scoreForMismatch = -100;
          startingTime = 55;
          break;
        case 2:
          scoreForMatch = 750;
          scoreForMismatch = -150;
          startingTime = 45;
          break;
      }
      matchFound = 0; 
      initRound(roundNb);
    }


    private void initRound(int roundNb) {
      bool isFirst = true;
      // Keeps the first child and destroys the rest, clearing the cards of the last round.
      foreach (Transform child in cardContainer.transform) {
        if (isFirst == true){
          isFirst = false;
        }else {
          GameObject.Destroy(child.gameObject);
        }        
      }

      float scaleFactor = canvas.scaleFactor;
      // Base layout area in canvas units, turned into screen units by the canvas scale factor.
      float containerAreaWidth = 811 * scaleFactor;
      float containerAreaHeight = 257 * scaleFactor;

      // roundNb is 1-based here, so it must lie between 1 and 9.
      columnsNb = roundStats[roundNb - 1, 0];
      rowsNb = roundStats[roundNb - 1, 1];

      int totalPairs = (roundStats[roundNb - 1, 0] * roundStats[roundNb - 1, 1])/2;

      // Only the first totalPairs shuffled sprites are used, so each round draws a random subset;
      // sprites must hold at least totalPairs entries.
      sprites = ShuffleSprites(sprites);
      int[] spriteIndices = new int[totalPairs*2];

      // Fills the slots with each sprite index twice: for round 1, 12 slots become 0,0,1,1,...,5,5
      // before shuffling.
      for (int rangePos = 0; rangePos < totalPairs*2-1; rangePos += 2) {
        spriteIndices[rangePos] = rangePos / 2;
        spriteIndices[rangePos + 1] = rangePos / 2;
      }
      spriteIndices = ShuffleArray(spriteIndices);

      Transform reference = referenceCard.transform;
      // The width left after placing a row of cards is shared among the gaps; with width 811, 6
      // columns and a card 100 wide, each gap is (811-600)/5 = 42.2.
      float spaceHorizontal = (containerAreaWidth - (((RectTransform) reference).rect.width*columnsNb))/(columnsNb-1);
      float spaceVertical = (containerAreaHeight - (((RectTransform) reference).rect.height*rowsNb))/(rowsNb-1);

      Vector3 center = reference.position;

      for (int row = 0; row < rowsNb; row ++) {
        for (int column = 0; column < columnsNb; column ++) {
          Card card;
          // The reference card itself becomes the top-left card instead of being copied.
          if (row == 0 && column == 0){
            card = referenceCard;
          }else{
            card = Instantiate(referenceCard, cardContainer.transform, true);
          }
          int index = (row * columnsNb) + column;
          Sprites cardSprites = sprites[spriteIndices[index]];
          card.setCard(cardSprites.id, cardSprites.sprite, cardSprites.hologram, cardSprites.fullName);
          float x = ((((RectTransform) reference).rect.width +spaceHorizontal)*column) + center.x;
          float y = ((-((RectTransform) reference).rect.height + -spaceVertical)*row) + center.y;
          card.transform.position = new Vector3(
            x, 
            y, 
            center.z);
        }
      }

      // For difficulty 1 in round 3 this is 55 + 15 = 70 seconds.
      TimerObject.init(startingTime + roundStats[roundNb - 1, 2]);
    }

    public void CardRevealed(Card card){
      // A third click while a pair is still being checked turns that card straight back.
      if (secondCardRevealed != null) { card.unReveal(); return; }
      if (firstCardRevealed == null){
        firstCardRevealed = card;
        SetHologram(hologram1, hologramLight1, card.Hologram);
      } else {
        secondCardRevealed = card;
        SetHologram(hologram2, hologramLight2, card.Hologram);
        Debug.Log("Match: " + (firstCardRevealed.Id == secondCardRevealed.Id));
        StartCoroutine(CheckMatch());
      }
    }

    IEnumerator CheckMatch() {
      if (firstCardRevealed.Id == secondCardRevealed.Id){ 
        score += scoreForMatch;
        Debug.Log("Score: " + score);
        matchFound++;
        // The round is won when found pairs times two equals the card count, e.g. 6 pairs for a 6
        // by 2 grid.
        if (matchFound * 2 == roundStats[roundNb - 1, 0] * roundStats[roundNb - 1, 1])
        {
          WinRound();
        }
      } else {
        score += scoreForMismatch;
        // The pause lets the player see the mismatched pair before both cards and holograms are
        // reset.
        yield return new WaitForSeconds(0.5f);
        firstCardRevealed.unReveal();
        SetHologram(hologram1, hologramLight1, null, true);
        secondCardRevealed.unReveal();
        SetHologram(hologram2, hologramLight2, null, true);
      }
      // Cleared only after the delay; a card clicked during the pause is turned back in CardRevealed.
      firstCardRevealed = null;
      secondCardRevealed = null;
    }

    private void WinRound() {
      // The ninth round is the last row of roundStats, so winning it deals that round again.
      roundNb = Mathf.Min(roundNb + 1, roundStats.GetLength(0));
      Debug.Log("ROUND won, going to " + roundNb + " !!!");
      matchFound = 0;
      initRound(roundNb);
    }


    public void LoseRound() {
      Debug.Log("ROUND LOSE !!!");
    }

    void Update() {

    }
    Sprites[] ShuffleSprites(Sprites[] sprites) {  
			Sprites[] newArray = sprites.Clone() as Sprites[];  
			// Fisher–Yates shuffle on a copy: Random.Range with ints excludes the upper bound, so
			// r lies in i..Length-1 and every order is equally likely.
			for (int i = 0; i < newArray.Length; i++ )  {  
				Sprites tmp = newArray[i];  
				int r = UnityEngine.Random.Range(i, newArray.Length);  
				newArray[i] = newArray[r];  
				newArray[r] = tmp;  
			}  
			return newArray;  
		} 
    int[] ShuffleArray(int[] array) {  
			int[] newArray = array.Clone() as int[];  
			for (int i = 0; i < newArray.Length; i++ )  {  
				int tmp = newArray[i];  
				int r = UnityEngine.Random.Range(i, newArray.Length);  
				newArray[i] = newArray[r];  
				newArray[r] = tmp;  
			}  
			return newArray;  
		} 

		private void SetHologram(Image holder, GameObject light, Sprite hologram = null, bool empty = false){
      if (!empty){
            holder.sprite = hologram;
            holder.SetNativeSize();
            // SetNativeSize runs first, so this height is the sprite's own; the holder is raised
            // by half of it.
            holder.transform.localPosition = new Vector3(0f, holder.rectTransform.rect.height/2, 0f);
            // Both holders take their tint from hologram1; only the alpha differs, 1 to show and 0
            // to hide.
            holder.color = new Color(hologram1.color.r,hologram1.color.g,hologram1.color.b,1f);
            light.SetActive(true);
      }else{
        holder.color = new Color(hologram1.color.r,hologram1.color.g,hologram1.color.b,0f);
        light.SetActive(false);
      }
		}
  }
}
