/*
 * One card in the chest and trap minigame, with flip, shuffle and reveal animations driven by
 * DOTween and coroutines. CardsController sets each card's outcome and starts the shuffle. A click
 * passes through the static cardChosen guard, flips the card and hands its index back to the
 * controller's ChooseCard coroutine.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
public class Card : MonoBehaviour {
    public CardsController cardsController;
    public Transform cachedTransform;
    public Button button;
    public int cardIndex;
    public bool isVictoryCard;
    public bool isChoosingStep;
    public Image[] cornerImages;
    protected Vector2 centralPosition = new Vector2(0f, 0f);
    public void ChangeToVictoryCard()
    {
        // While face-down in the choosing step only the outcome flag changes, so the back stays
        // shown.
        if (!isChoosingStep)
        {
            button.image.sprite = cardsController.winVisual;

        }
        isVictoryCard = true;
    }
    public void ChangeToLoseCard()
    {
        if (!isChoosingStep)
        {
            button.image.sprite = cardsController.loseVisual;

        }
        isVictoryCard = false;
    }
    /// <summary>
    /// Timing: 0.5 s wait, 0.5 s slide to x 0, 1.2 s wait, then a 0.5 s slide back. That totals
    /// about 2.2 s, matching the controller's wait before it deals again.
    /// </summary>
    public IEnumerator DoShuffleAnimation()
    {
        StartCoroutine(DoConcealAnimation());
        yield return new WaitForSeconds(0.5f);
        Vector2 defaultPosition = cachedTransform.localPosition;
        cachedTransform.DOLocalMoveX(centralPosition.x, 0.5f);
        yield return new WaitForSeconds(1.2f);
        cachedTransform.DOLocalMoveX(defaultPosition.x, 0.5f);
        
    }
    public void SetCornerImages(Sprite sprite)
    {
        for (int i = 0;i < cornerImages.Length;i++)
        {
            cornerImages[i].sprite = sprite;
        }
    }
    public IEnumerator DoRevealAnimation()
    {
        isChoosingStep = false;

        // Snaps to 180, then turns edge-on at 90, so the face sprite is swapped while the card
        // cannot be seen.
        transform.DORotate(new Vector3(0, 180f, 0), 0.0f);
        transform.DORotate(new Vector3(0, 90f, 0), 0.2f);
        yield return new WaitForSeconds(0.2f);
        cornerImages[0].transform.parent.gameObject.SetActive(true);
        if (StaticsKeeper.chestEvent)
        {
            SetCornerImages(cardsController.chestIcon);
            
        }
        else
        {
            SetCornerImages(cardsController.trapIcon);

        }
        if (isVictoryCard)
        {
            button.image.sprite = cardsController.winVisual;
        }
        else
        {
            button.image.sprite = cardsController.loseVisual;
        }
        transform.DORotate(new Vector3(0, 0, 0f), 0.2f);
        yield return new WaitForSeconds(0.2f);

    }
    public IEnumerator DoConcealAnimation()
    {
        isChoosingStep = true;
        // Turns edge-on, swaps to the back and hides the corner icons, turns on to 180, then snaps
        // to 0 with the back still shown.
        transform.DORotate(new Vector3(0, 90f, 0), 0.2f);
        yield return new WaitForSeconds(0.2f);
        cornerImages[0].transform.parent.gameObject.SetActive(false);
        button.image.sprite = cardsController.backVisual;
        transform.DORotate(new Vector3(0, 180f, 0), 0.2f);
        yield return new WaitForSeconds(0.2f);
        transform.DORotate(new Vector3(0, 0f, 0f), 0.0f);

    }
    
    public void ChooseCard()
    {
        // This static flag is shared by all cards, so only the first click counts until
        // CardsController.ChooseCard clears it.
        if(!CardsController.cardChosen)
        {
            CardsController.cardChosen = true;
            StartCoroutine(StartChooseCard());
        }
    }
    public IEnumerator StartChooseCard()
    {
        StartCoroutine(DoRevealAnimation());
        // The 0.5 s wait lets the 0.4 s reveal finish before the outcome is resolved.
        yield return new WaitForSeconds(0.5f);

        cardsController.StartCoroutine(cardsController.ChooseCard(cardIndex));
    }
}
