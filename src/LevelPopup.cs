/*
 * Runs the level-up popup. Show plays a sound, credits the new level's coin bonuses and opens on
 * the level-unlocked view. Each ButtonOnClick call then swaps to a view for the next bonus record
 * until the list runs out, when the popup hides and raises Hided. View swaps run as coroutines
 * that close the current Animation before opening the next one, and currentAnimation tracks which
 * view is visible between Show and later swaps.
 */
using GameLogic;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class LevelPopup : MonoBehaviour
{
    #region Private fields

    [SerializeField]
    protected Animation coinsAnimation;

    [SerializeField]
    protected UILabel coinsLabel;

    [SerializeField]
    protected UILabel currentDiamondsLabel;

    [SerializeField]
    protected UILabel lastDiamondsLabel;

    [SerializeField]
    protected UILabel levelLabel;

    [SerializeField]
    protected Animation levelUnlockedAnimation;

    [SerializeField]
    protected Animation mainAnimation;

    [SerializeField]
    protected Animation maxBetIncreasedAnimation;

    [SerializeField]
    protected UILabel maxBetLabel;

    [SerializeField]
    protected Animation sameBetMoreDiamondsAnimation;

    [SerializeField]
    protected string soundKey;

    private List<GameBonusRecord> bonus;
    private Animation currentAnimation;
    /// <summary>
    /// Position of the next bonus record to show; Show resets it to 0.
    /// </summary>
    private int index;

    #endregion

    #region Events

    public event Action Hided;

    public event Action CoinsChanged;

    private void OnCoinsChanged()
    {
        Action handler = CoinsChanged;
        if (handler != null)
        {
            handler();
        }
    }

    #endregion

    #region Public methods

    public void ButtonOnClick()
    {
        // With two records, the first two clicks show them and the third click starts hiding.
        if (bonus.Count > index)
        {
            GameBonusRecord record = bonus[index];
            switch (record.type)
            {
                case GameClassBonus.cbCoins:
                {
                    coinsLabel.text = record.value.ToString(CultureInfo.InvariantCulture);
                    ChangePopup(coinsAnimation);
                    // Coins were already passed to fee in Show through TakeBonus, so this only
                    // tells listeners to refresh.
                    OnCoinsChanged();
                }
                    break;
                case GameClassBonus.cbBigBetlevel:
                {
                    maxBetLabel.text = record.value.ToString(CultureInfo.InvariantCulture);
                    ChangePopup(maxBetIncreasedAnimation);
                }
                    break;
                case GameClassBonus.cbExp:
                {
                    currentDiamondsLabel.text = record.value.ToString(CultureInfo.InvariantCulture);
                    lastDiamondsLabel.text = record.lastValue.ToString(CultureInfo.InvariantCulture);
                    ChangePopup(sameBetMoreDiamondsAnimation);
                }
                    break;
                default:
                    // An unknown bonus type throws before index advances, so every later click
                    // hits the same record.
                    throw new ArgumentOutOfRangeException();
            }

            index++;
        }
        else
        {
            StartCoroutine(Hide());
        }
    }

    public void Show(Diamonds diamonds)
    {
        MasterAudio.PlaySound(soundKey);
        // The list is kept for ButtonOnClick; TakeBonus then credits the coin records of
        // NextLevelBonus.
        bonus = diamonds.NextLevelBonus;
        diamonds.TakeBonus();

        if (currentAnimation != null)
        {
            // Hides whichever view the previous showing ended on before returning to the
            // level-unlocked view.
            currentAnimation.gameObject.SetActive(false);
        }

        levelUnlockedAnimation.gameObject.SetActive(true);
        levelUnlockedAnimation.transform.rotation = Quaternion.identity;
        currentAnimation = levelUnlockedAnimation;

        levelLabel.text = diamonds.CurrentLevel.ToString(CultureInfo.InvariantCulture);
        gameObject.SetActive(true);
        mainAnimation.Play("Show");

        index = 0;
    }

    #endregion

    #region Coroutines

    protected IEnumerator ChangeView(Animation oldView, Animation newView)
    {
        float length = oldView.GetClip("Close").length;
        oldView.Play("Close");
        // currentAnimation changes only after the close clip ends. A swap cut short therefore
        // leaves the old view current, and the next swap closes it again.
        yield return new WaitForSeconds(length);
        currentAnimation = newView;
        oldView.gameObject.SetActive(false);
        newView.gameObject.SetActive(true);
        newView.Play("Open");
    }

    private void ChangePopup(Animation newView)
    {
        // Stops a pending swap so that two coroutines never switch views at once.
        StopAllCoroutines();
        StartCoroutine(ChangeView(currentAnimation, newView));
    }

    private IEnumerator Hide()
    {
        float length = mainAnimation.GetClip("Hide").length;
        mainAnimation.Play("Hide");
        // Fades the sound over the length of the hide clip so that both end together.
        MasterAudio.FadeOutAllOfSound(soundKey, length);
        yield return new WaitForSeconds(length);
        gameObject.SetActive(false);

        OnHided();
    }

    private void OnHided()
    {
        Action handler = Hided;
        if (handler != null)
        {
            handler();
        }
    }

    #endregion
}
