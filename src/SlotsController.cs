/*
 * Drives the reel column views: it starts their spins, maps result cells to visible cards,
 * reverses some columns in free spins and runs shared particles. It raises its own AnimationFinish
 * only after every column has reported finishing, and stops the drum roll sound then.
 */
using System;
using System.Collections.Generic;
using GameLogic;
using UnityEngine;

public class SlotsController : MonoBehaviour
{
    public SlotColumnView[] columns;

	[SerializeField]
	protected ParticleSystem freeSpinParticles;
    /// <summary>
    /// Columns finished since the last full stop; reset to zero once it reaches the column count.
    /// </summary>
    private int columnsFinished;
    private int particles;

    public event Action AnimationFinish;

	protected void Start()
	{
            foreach (var column in columns)
            {
                column.AnimationFinish += SlotColumn_AnimationFinish;
            }
	}

	public void Animate(SlotColumn[] slotColumns)
	{
		// Loops over slotColumns, so it must not have more entries than there are column views.
		for (var i = 0; i < slotColumns.Length; i++)
		{
			this.columns[i].Animate(slotColumns[i]);
		}
	}

    public void AnimateDramatically(SlotColumn[] slotColumns, int columnNumberWithSecondScatter)
    {
        // With five columns and columnNumberWithSecondScatter 2, columns 0 to 2 spin normally and
        // columns 3 and 4 spin dramatically.
        for (var i = 0; i <= columnNumberWithSecondScatter; i++)
        {
            this.columns[i].Animate(slotColumns[i]);
        }

        var view = columns[columnNumberWithSecondScatter];
        // One-shot handler: when this column lands it plays the drum roll and switches every
        // column to its dramatic animation.
        view.AnimationFinish += ColumnNumberWithSecondScatter_AnimationFinish;

        for (var i = columnNumberWithSecondScatter + 1; i < slotColumns.Length; i++)
        {
            this.columns[i].AnimateDramatically(slotColumns[i]);
        }
    }

	public Card GetCard(GameWinCellRecord slotIndex)
	{
		var column = this.columns[slotIndex.col];
		var card = column.GetVisibleCardByIndex(slotIndex.row);
		return card;
	}

	public IList<Card> GetCards(GameWinCellRecord[] indexes)
	{
		var cards = new List<Card>(indexes.Length);
		foreach (var index in indexes)
		{
			cards.Add(GetCard(index));
		}
		return cards;
	}

	public void Initialize(SlotColumn[] slotColumns)
    {
        for (var i = 0; i < slotColumns.Length; i++)
        {
            columns[i].Initialize(slotColumns[i]);
        }
    }

	public void SetFreeSpinMode(bool freeSpin)
	{
		// Only columns 0, 2 and 4 change direction, so at least five column views are needed.
		var direction = freeSpin ? SlotColumnView.Direction.Backward : SlotColumnView.Direction.Forward;
		this.columns[0].direction = direction;
		this.columns[2].direction = direction;
		this.columns[4].direction = direction;

        PlayFreeSpinParticles(freeSpin);
	}

    public void PlayFreeSpinParticles(bool play)
    {
        if (play)
        {
            // Reference count: particles start on the first request and stop only when the count
            // returns to zero; two requests and one release leave them playing, so each true call
            // needs a matching false.
            particles++;
            if (particles == 1)
            {
                freeSpinParticles.Play();
            }
        }
        else
        {
            particles--;
            if (particles == 0)
            {
                freeSpinParticles.Stop();
            }
        }
    }

	public void Stop()
	{
		foreach (var column in this.columns)
		{
			column.Stop();
		}
	}

    private void ColumnNumberWithSecondScatter_AnimationFinish(object sender, EventArgs eventArgs)
    {
        var column = (SlotColumnView) sender;
        column.AnimationFinish -= ColumnNumberWithSecondScatter_AnimationFinish;
        MasterAudio.PlaySound("fx-reel-stop-drum-roll");
        foreach (var c in columns)
        {
            c.ActivateDramaticallyAnimation();
        }
    }

    private void SlotColumn_AnimationFinish(object sender, EventArgs eventArgs)
    {
        columnsFinished++;
        if (this.columnsFinished == this.columns.Length)
        {
            columnsFinished = 0;
            MasterAudio.StopAllOfSound("fx-reel-stop-drum-roll");
            this.OnAnimationFinish();
        }
    }

    private void OnAnimationFinish()
    {
        var local = this.AnimationFinish;
        if (local != null)
        {
            local();
        }
    }
}
