/*
 * Runs the card minigame for chest and trap events: it deals a mix of win and lose cards, plays
 * the shuffle, redeals outcomes face-down and resolves the picked card. SetupCards takes the win
 * count from the player's skill and the lose count from the event difficulty.
 * DoInitialCardAnimations shuffles, then reruns SetCards without moving the cards. ChooseCard
 * records Event.hasWon, reveals the other cards, then either shows chest rewards or ends the
 * active event.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.UI;
public class CardsController : MonoBehaviour
{
    public List<Card> cards;
    public int numVictoryCards;
    public int numLoseCards;
    public Sprite winVisual;
    public Sprite loseVisual;
    public Sprite backVisual;
    public Sprite chestIcon;
    public Sprite trapIcon;

    /// <summary>
    /// Static click guard shared with Card; it is cleared near the end of ChooseCard.
    /// </summary>
    public static bool cardChosen = false;
    protected SkillName skillName = SkillName.Count; 


    public void SetupCards(SkillName skill)
    {
        skillName = skill;
        this.gameObject.SetActive(true);
        // For other events the counts keep their previous values.
        if(StaticsKeeper.chestEvent || StaticsKeeper.trapEvent)
        {
            numVictoryCards = SkillsManager.instance.HasSkill(skill);
            numLoseCards = StaticsKeeper.activeEvent.difficultyRating;

            SetCards(numVictoryCards, numLoseCards, true);
        }
        StartCoroutine(DoInitialCardAnimations());
    }
    public void SetCards(int numVictoryCards,int numLoseCards,bool rearrange =true)
    {
        //make sure there are options
        numVictoryCards = Mathf.Clamp(numVictoryCards, 1, 3);
        // The clamps allow 2 to 5 requested cards. The fields themselves stay unclamped and are
        // passed in again after the shuffle.
        numLoseCards = Mathf.Clamp(numLoseCards, 1, 2);
        int numVictoryCardsTemp = numVictoryCards;
        int numLoseCardsTemp = numLoseCards;
        int cardsToHide = cards.Count;
        int cardsShowing = cards.Count;
        for (int i = 0; i < cards.Count; ++i)
        {
            if(StaticsKeeper.chestEvent)
            {
                cards[i].SetCornerImages(chestIcon);
            }
            else
            {
                cards[i].SetCornerImages(trapIcon);
            }
            cards[i].button.interactable = false;
            // A random pick that is forced to the other kind once one pool is empty. With both
            // pools empty it falls through to hiding the card.
            int random = Random.Range(0, 2);
            if (numVictoryCardsTemp == 0) random = 1;
            if (numLoseCardsTemp == 0) random = 0;
            //check for victory card
            if (random == 0)
            {
                // cardsToHide counts this card and the ones after it. While cards.Count covers the
                // request, it never drops below the remaining win plus lose cards, so every
                // requested card is dealt first and any hidden cards come last. For example, 5
                // cards with 2 wins and 1 lose deal the first three in random order and hide the
                // last two.
                if (cardsToHide >= numVictoryCardsTemp && numVictoryCardsTemp !=0)
                {
                    cards[i].cornerImages[0].enabled = true;
                    cards[i].cornerImages[1].enabled = true;
                    cards[i].button.image.enabled = true;
                    cards[i].ChangeToVictoryCard();
                    numVictoryCardsTemp--;

                }
                else
                {
                    random = 1;
                }

            }
            //check for lose card
            if (random == 1)
            {
                if (cardsToHide >= numLoseCardsTemp && numLoseCardsTemp != 0)
                {
                    cards[i].cornerImages[0].enabled = true;
                    cards[i].cornerImages[1].enabled = true;
                    cards[i].button.image.enabled = true;
                    cards[i].ChangeToLoseCard();
                    numLoseCardsTemp--;

                }
                else
                {
                    random = 2;
                }
            }
            //hide the card
            if (random == 2)
            {
                // Hidden cards only lose their images; their GameObjects stay active.
                cards[i].cornerImages[0].enabled = false;
                cards[i].cornerImages[1].enabled = false;
                cards[i].button.image.enabled = false;
                cardsShowing--;
            }
            cardsToHide--;
        }
        if (rearrange)
        {
            RearrangeCards(cardsShowing);
        }
    }
    public void RearrangeCards(int numCards)
    {
        float leftX = -40f;
        float rightX = 40f;
        // Spreads the first numCards cards evenly from -40 to 40, so 3 cards sit 40 apart at -40,
        // 0 and 40. The clamps in SetCards keep at least two cards shown, so the divisor is at
        // least 1 when called from there.
        float distanceBetween = (rightX - leftX) / (numCards-1);
        for (int i = 0;i < numCards;++i)
        {
            float xPos = leftX + (distanceBetween * i);
            float yPos = cards[i].cachedTransform.localPosition.y;
            float zPos = cards[i].cachedTransform.localPosition.z;
            cards[i].cachedTransform.localPosition = new Vector3(xPos, yPos, zPos);
        } 
    }
    public IEnumerator DoInitialCardAnimations()
    {
        yield return new WaitForSeconds(0.5f);
        for(int i = 0;i < cards.Count;++i)
        {
            if (cards[i].gameObject.activeSelf)
            {
                cards[i].StartCoroutine(cards[i].DoShuffleAnimation());
            }
        }
        // 2.2 s covers the shuffle that started after the 0.5 s wait.
        yield return new WaitForSeconds(2.2f);
        // Deals outcomes again without moving the cards. The cards are face-down after the
        // conceal, so only their win flags change.
        SetCards(numVictoryCards, numLoseCards, false);
        for (int i = 0; i < cards.Count; ++i)
        {
            cards[i].button.interactable = true;
        }
    }
    public IEnumerator ChooseCard(int cardIndex)
    {
        for (int i = 0;i  < cards.Count;++i)
        {
            cards[i].button.interactable = false;
        }
        //won chest/ trap difficulty
        if (cards[cardIndex].isVictoryCard)
        {
            SFXController.instance.WinCardSound();
            Event.hasWon = true;
        }
        //lost
        else
        {
            SFXController.instance.LoseCardSound();
            //if the chest was smashed mark it
            if(skillName == SkillName.Smash)
            {
                (StaticsKeeper.activeEvent as ChestEvent).chestSmashed = true;
            }
            Event.hasWon = false;
        }
       

        // The other cards flip one after another, 0.2 s apart.
        for (int i = 0; i < cards.Count; ++i)
        {
            if (i != cardIndex)
            {
                cards[i].StartCoroutine(cards[i].DoRevealAnimation());
            }
            yield return new WaitForSeconds(0.2f);
        }
        yield return new WaitForSeconds(0.2f);
        // No yield follows, so the steps below still run after the object is deactivated.
        this.gameObject.SetActive(false);
        cardChosen = false;
        // A won chest leaves the event open for its rewards; every other outcome ends the active
        // event.
        if(StaticsKeeper.activeEvent is ChestEvent)
        {
            if(Event.hasWon)
            {
                SFXController.instance.UnlockChestSound();
                (StaticsKeeper.activeEvent as ChestEvent).ShowRewards();
            }
            else
            {
                if((StaticsKeeper.activeEvent as ChestEvent).chestSmashed)
                {
                    SFXController.instance.SmashChestSound();
                }
                StaticsKeeper.activeEvent.EndEvent(); 
            }
            
        }
        else
        {
            StaticsKeeper.activeEvent.EndEvent();
        }
    }
}
