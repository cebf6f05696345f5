/*
 * A card that shows the bet's crystal price. The label is refreshed each time the card is taken
 * from the pool and whenever the bet level changes.
 */
using System.Globalization;
using UnityEngine;

public class DiamondCard : Card
{
    [SerializeField]
    protected UILabel diamondsCountLabel;

    protected void Start()
    {
        GameContext.GameLogic.Bet.LevelChanged += Bet_LevelChanged;
    }

    public override void Use()
    {
        base.Use();
        InitializeLabel();
    }

    private void Bet_LevelChanged()
    {
        InitializeLabel();
    }

    private void InitializeLabel()
    {
        if (diamondsCountLabel != null && GameContext.GameLogic != null)
        {
            // InvariantCulture keeps locale group separators out of the number.
            diamondsCountLabel.text = GameContext.GameLogic.Bet.CrystalPrice.ToString(CultureInfo.InvariantCulture);
        }
    }
}
