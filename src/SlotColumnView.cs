using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SlotColumnView : MonoBehaviour
{
	private const int START_POSITION = 0;

	/// <summary>
	/// Used both as a fraction of a cell and as the start tween's duration in seconds. With the
	/// defaults, 0.3 × 144 gives 43.2 units of bounce before and after the spin.
	/// </summary>
	private const float UP_OFFSET = 0.3f;

	/// <summary>
	/// With three result rows, Initialize and every spin leave one random padding card on each
	/// side, which is why visible lookups add one to the index.
	/// </summary>
	private const int VISIBLE_CARDS = 5;

	public Direction direction;

	[SerializeField]
	protected float cellHight = 144f;

	[SerializeField]
	protected CardsFactory cardsFactory;

	[SerializeField]
	protected UnityEngine.Transform columnGrid;

	[SerializeField]
	protected int dramaticRotationCardsAmount = 25;

	[SerializeField]
	protected float dramaticRotationSpeed = 25.6f;

	[SerializeField]
	protected int rotationCardsAmount = 25;

	/// <summary>
	/// Speed in cells per second. With the defaults, the Rotation tween covers 25.6 cells (25 cards
	/// plus 0.6 cell of overshoot) in exactly 1 second.
	/// </summary>
	[SerializeField]
	protected float rotationSpeed = 25.6f;

	[SerializeField]
	protected float delay;

	private UnityEngine.Transform cachedTransform;

	private List<Card> cards;

	private RotationState currentState;

	private EventDelegate endRotationEventDelegate;

	private EventDelegate finishAnimationEventDelegate;

	private int rotationCards;

	private EventDelegate rotationEventDelegate;

	/// <summary>
	/// The last column passed to CreateCards. EndRotation reads it to pick the stop sound.
	/// </summary>
	private SlotColumn generatedColumn;

	public event EventHandler AnimationFinish;

	public Transform CachedTransform
	{
		get
		{
			if (this.cachedTransform == null)
			{
				this.cachedTransform = this.transform;
			}
			return this.cachedTransform;
		}
	}

	protected void Awake()
	{
		this.cards = new List<Card>();
		this.rotationEventDelegate = new EventDelegate(Rotation);
		this.endRotationEventDelegate = new EventDelegate(EndRotation);
		this.finishAnimationEventDelegate = new EventDelegate(OnAnimationFinish);
		this.IsEnabled = true;
	}

	public bool IsEnabled { get; set; }

	/// <summary>
	/// In Delay, StartRotation or Rotation, replaces the running tween with a linear one at
	/// dramaticRotationSpeed toward the same target. Later states are left alone.
	/// </summary>
	public void ActivateDramaticallyAnimation()
	{
		switch (this.currentState)
		{
			case RotationState.FixedPosition:
				break; 
			case RotationState.StartRotation:
				this.DramaticRotation();
				break; 
			case RotationState.Rotation:
				this.DramaticRotation();
				break; 
			case RotationState.EndRotation:
				break; 
			case RotationState.QuickRotation:
				break; 
			case RotationState.DramaticRotation:
				break; 
			case RotationState.Delay:
			this.DramaticRotation ();
				break; 
			default:
			throw new ArgumentOutOfRangeException ();
		}
	}

	public void Animate(SlotColumn slotColumn)
    {
        Animate(slotColumn, false);
    }

    public void AnimateDramatically(SlotColumn slotColumn)
    {
        Animate(slotColumn, true);
    }

	/// <summary>
	/// The index is a visible row, so list slot index+1 is replaced. The old card goes back to its
	/// pool, and only the list entry changes for newCard.
	/// </summary>
	public void ReplaceCardByIndex(int index, Card newCard)
    {
        var card = cards[index + 1];
        card.Free();
        cards[index + 1] = newCard;
    }

	/// <summary>
	/// Index 0 maps to list slot 1, which skips the padding card in slot 0. The method throws in
	/// any state other than FixedPosition.
	/// </summary>
	public Card GetVisibleCardByIndex(int index)
	{
		switch (currentState)
		{
		case RotationState.FixedPosition:
			return this.cards[index + 1];
		default:
			throw new System.Exception(string.Format("Couldn't get active card in the {0} state", this.currentState));
		}
	}

    /// <summary>
    /// Position is set before parent because reparenting keeps the world position, so the copy
    /// lands exactly on the card it copies.
    /// </summary>
    public Card CopyVisibleCardByIndex(int index)
    {
        var visibleCard = GetVisibleCardByIndex(index);
        var newCard = this.cardsFactory.CopyCard(visibleCard);
        var visibleCardTransform = visibleCard.CachedTransform;
        var newCardTransform = newCard.CachedTransform;

        newCardTransform.position = visibleCardTransform.position;
        newCardTransform.parent = visibleCardTransform.parent;
        newCardTransform.localScale = visibleCardTransform.localScale;

        return newCard;
    }

    public void Initialize(SlotColumn column)
    {
        AddRandomCards(1);
        CreateCards(column);
        AddRandomCards(1);
        RepositionCards();
    }

	/// <summary>
	/// In Delay, StartRotation or Rotation, finishes the spin with a tween a quarter as long as
	/// Rotation's would be. Later states already lead to EndRotation, so they are ignored.
	/// </summary>
	public void Stop()
	{
		switch (this.currentState)
		{
			case RotationState.FixedPosition:
				break; 
			case RotationState.StartRotation:
				this.QuickRotation();
				break; 
			case RotationState.Rotation:
				this.QuickRotation();
				break; 
			case RotationState.EndRotation:
				break; 
			case RotationState.QuickRotation:
				break; 
			case RotationState.DramaticRotation:
				break; 
			case RotationState.Delay:
				QuickRotation();
				break; 
			default:
			throw new ArgumentOutOfRangeException();
		}
	}

	/// <summary>
	/// Time is the remaining distance in cells divided by the speed. Switching in mid-spin
	/// therefore keeps the same target and changes only the pace.
	/// </summary>
	protected void DramaticRotation()
	{
		this.currentState = RotationState.DramaticRotation;
		var targetPosition = this.GetRotationTargetPosition();
		var distance = this.CachedTransform.localPosition.y - targetPosition;
		var cellsCount = Mathf.Abs(distance) / this.cellHight;
		var time = cellsCount / dramaticRotationSpeed;
		var method = UITweener.Method.Linear;
		this.Tween(targetPosition, time, method, this.endRotationEventDelegate);
	}

	/// <summary>
	/// Settles 0.3 cell back from the overshoot within 0.1 s, ending exactly rotationCards cells
	/// from zero.
	/// </summary>
	protected void EndRotation()
	{
		this.currentState = RotationState.EndRotation;
		var targetPosition = this.GetEndRotationTargetPosition();
		const float time = 0.1f;
		const UITweener.Method method = UITweener.Method.EaseOut;
		if (this.generatedColumn.ContainsScatter)
		{
			MasterAudio.PlaySound("fx-reel-stop-bonus");
		}
		else
		{
			MasterAudio.PlaySound("reel-stop");
		}

		this.Tween(targetPosition, time, method, this.finishAnimationEventDelegate);
	}

	/// <summary>
	/// Example with the defaults, called at y = 43.2: the distance is 3686.4, and 3686.4 / 144
	/// gives 25.6 cells. 25.6 / 25.6 gives 1 s, and the quarter gives 0.25 s.
	/// </summary>
	protected void QuickRotation()
	{
		this.currentState = RotationState.QuickRotation;
		var targetPosition = this.GetRotationTargetPosition();
		var distance = this.CachedTransform.localPosition.y - targetPosition;
		var cellsCount = Mathf.Abs(distance) / this.cellHight;
		var time = cellsCount / (rotationSpeed);
		const UITweener.Method method = UITweener.Method.EaseInOut;
		this.Tween(targetPosition, time / 4, method, this.endRotationEventDelegate);
	}

	protected void Rotation()
	{
		this.currentState = RotationState.Rotation;
		var targetPosition = this.GetRotationTargetPosition();
		var distance = this.CachedTransform.localPosition.y - targetPosition;
		var cellsCount = Mathf.Abs(distance) / this.cellHight;
		var time = cellsCount / (this.rotationSpeed);
		const UITweener.Method method = UITweener.Method.EaseInOut;
		this.Tween(targetPosition, time, method, this.endRotationEventDelegate);
	}

	protected void StartRotation()
	{
		this.currentState = RotationState.StartRotation;
		var targetPosition = this.GetStartRotationTargetPosition();
		const float time = UP_OFFSET;
		const UITweener.Method method = UITweener.Method.EaseOut;
		this.Tween(targetPosition, time, method, this.rotationEventDelegate);
	}

    private void AddCardToGrid(Card card)
    {
        card.CachedTransform.parent = columnGrid;
        card.CachedTransform.localScale = Vector3.one;
        cards.Add(card);
    }

    private void AddRandomCards(int amount)
    {
        for (int i = 0; i < amount; i++)
        {
            var card = this.cardsFactory.GetRandomCard();
            AddCardToGrid(card);
        }
    }

    /// <summary>
    /// A disabled column skips spinning but still raises AnimationFinish through OnAnimationFinish.
    /// </summary>
    private void Animate(SlotColumn slotColumn, bool dramatically)
    {
        if (IsEnabled)
        {
            GenerateCards(slotColumn, dramatically);
            ToStartPosition();
            this.StartCoroutine(this.Animation());
        }
        else
        {
            OnAnimationFinish();
        }
    }

    /// <summary>
    /// Stop or ActivateDramaticallyAnimation change currentState during the wait. That ends the
    /// loop and skips StartRotation, because their own tween is already running.
    /// </summary>
    private IEnumerator Animation()
    {
        currentState = RotationState.Delay;
        var currentDelay = delay;

        while (currentDelay > 0 && currentState == RotationState.Delay)
        {
            currentDelay -= Time.deltaTime;
            yield return null;
        }

        if (currentState == RotationState.Delay)
        {
            this.StartRotation();
        }
    }

    private void CreateCards(SlotColumn column)
    {
        foreach (var index in column.Rows)
        {
            var card = this.cardsFactory.GetCardByKey(index);
            AddCardToGrid(card);
        }
        generatedColumn = column;
    }

    /// <summary>
    /// Appends cards after the five resting cards, so the list grows by rotationCards. Example with
    /// three rows and 25 cards: 5 + 21 random + 3 + 1 gives 30 cards. The last five (random, the
    /// three results, random) match Initialize's layout.
    /// </summary>
    private void GenerateCards(SlotColumn column, bool dramatically)
    {
        rotationCards = dramatically ? this.dramaticRotationCardsAmount : this.rotationCardsAmount;
        var randomCards = this.rotationCards - column.Rows.Length - 1;
        AddRandomCards(randomCards);
        CreateCards(column);
        AddRandomCards(1);
        RepositionCards();
    }

    private string GetCardName(int number)
    {
        return number.ToString("D3");
    }

	private float GetEndRotationTargetPosition()
	{
		switch (this.direction)
		{
			case Direction.Forward:
			return this.GetRotationTargetPosition() + (this.cellHight * UP_OFFSET);
			case Direction.Backward:
			return this.GetRotationTargetPosition() - (this.cellHight * UP_OFFSET);
			default:
			throw new ArgumentOutOfRangeException();
		}
	}

	/// <summary>
	/// Forward example with the defaults: 43.2 − 144 × 25 − 86.4 gives −3643.2, which is 0.3 cell
	/// past the final resting point. Backward mirrors the sign.
	/// </summary>
	private float GetRotationTargetPosition()
	{
		switch (this.direction)
		{
			case Direction.Forward:
			return this.GetStartRotationTargetPosition() + (-this.cellHight * this.rotationCards - 2 * this.cellHight * UP_OFFSET);
			case Direction.Backward:
			return this.GetStartRotationTargetPosition() - (-this.cellHight * this.rotationCards - 2 * this.cellHight * UP_OFFSET);
			default:
			throw new ArgumentOutOfRangeException();
		}
	}

	private float GetStartRotationTargetPosition()
	{
		switch (this.direction)
		{
			case Direction.Forward:
			return this.cellHight * UP_OFFSET;
			case Direction.Backward:
			return -this.cellHight * UP_OFFSET;
			default:
			throw new ArgumentOutOfRangeException();
		}
	}

	private void OnAnimationFinish()
	{
		this.StayOnlyVisibleCards(VISIBLE_CARDS);
		this.ToStartPosition();
		this.currentState = RotationState.FixedPosition;
		var localAnimationFinish = this.AnimationFinish;
		if (localAnimationFinish != null)
		{
			localAnimationFinish(this, EventArgs.Empty);
		}
	}

	private void RepositionCards()
	{
		switch (this.direction)
		{
			case Direction.Forward:
			this.RepositionForForwardDirection();
			break;
			case Direction.Backward:
			this.RepositionForBackwardDirection();
			break;
			default:
			throw new ArgumentOutOfRangeException();
		}
	}

	/// <summary>
	/// A backward spin moves the strip up, so the upcoming cards go below zero. The last five are
	/// placed in reverse so that after the full move they read in the same upward order as a fresh
	/// layout. Example with 30 cards: slots 5–24 go to −1 to −20 cells, and slots 29 down to 25 go
	/// to −21 to −25 cells. At +25 cells, slot 25 shows at 0. Nothing is placed when there are
	/// fewer than five cards.
	/// </summary>
	private void RepositionForBackwardDirection()
	{
		if (this.cards.Count >= VISIBLE_CARDS)
		{
			for (var i = 0; i < VISIBLE_CARDS; i++)
			{
				var card = this.cards[i];
				card.CachedTransform.localPosition = new Vector3(0, i * cellHight);
			}
			if (this.cards.Count > VISIBLE_CARDS)
			{
				var value = -1;
				for (var i = VISIBLE_CARDS; i < cards.Count - VISIBLE_CARDS; i++)
				{
					var card = this.cards[i];
					card.CachedTransform.localPosition = new Vector3(0, value * cellHight);
					value--;
				}

				for (var i = cards.Count - 1; i >= cards.Count - VISIBLE_CARDS; i--)
				{
					var card = this.cards[i];
					card.CachedTransform.localPosition = new Vector3(0, value * cellHight);
					value--;
				}
			}
		}
	}

	private void RepositionForForwardDirection()
	{
		for (var i = 0; i < this.cards.Count; i++)
		{
			var card = this.cards[i];
			card.CachedTransform.localPosition = new Vector3(0, i * cellHight);
			card.name = GetCardName(i);
		}
	}

	/// <summary>
	/// Keeps the last amount cards in their order and frees the rest. The list must hold at least
	/// amount cards, as it does after Initialize.
	/// </summary>
	private void StayOnlyVisibleCards(int amount)
	{
		var visibleCards = new List<Card>();
		for (var i = amount; i > 0; i--)
		{
			var card = this.cards[this.cards.Count - i];
			visibleCards.Add(card);
		}

		foreach (var card in this.cards)
		{
			if (!visibleCards.Contains(card))
			{
				card.Free();
			}
		}
		this.cards = visibleCards;
		this.RepositionCards();
	}

	private void ToStartPosition()
	{
		var position = this.CachedTransform.localPosition;
		position.y = START_POSITION;
		this.cachedTransform.localPosition = position;
	}

	/// <summary>
	/// Begin reuses this object's position tweener, so onFinished is cleared first. Otherwise an
	/// interrupted state's callback, such as StartRotation's Rotation, would also run when the new
	/// tween finishes.
	/// </summary>
	private void Tween(float target, float time, UITweener.Method method, EventDelegate endEventDelegate)
	{
		var targetPositionVector = this.CachedTransform.localPosition;
		targetPositionVector.y = target;
		var tween = TweenPosition.Begin(this.gameObject, time, targetPositionVector);
		tween.method = method;
		tween.ignoreTimeScale = false;
		tween.onFinished.Clear();
		if (endEventDelegate != null)
		{
			tween.onFinished.Add(endEventDelegate);
		}
	}

	public enum Direction
	{
		Forward = 0,
		Backward = 1
	}

	private enum RotationState
	{
		FixedPosition = 0,
		Delay = 1,
		StartRotation = 2,
		Rotation = 3,
		EndRotation = 4,
		QuickRotation,
		DramaticRotation,
	}
}
