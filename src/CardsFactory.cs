/*
 * Hands out pooled Card objects made from the inspector-set prefab list, chosen by key, at random,
 * or as a copy of another card's prefab. Awake creates the pool and sets Instance before Start
 * draws 256 random cards and frees them all.
 */
using System;
using UnityEngine;

public class CardsFactory : MonoBehaviour
{
    public CardPrefabInformation[] cards;

    private Pool<Card> pool;

    public static CardsFactory Instance { get; private set; }

    protected void Awake()
    {
        pool = new Pool<Card>(512);
        Instance = this;
    }

    protected void Start()
    {
        GenerateCards(256);
    }

    public Card CopyCard(Card card)
    {
        return pool.GetObject(card.Prefab, null);
    }

    public Card GetCardByKey(int key)
    {
        foreach (var cardPair in cards)
        {
            if (cardPair.key == key)
            {
                var prefab = cardPair.card;
                return pool.GetObject(prefab);
            }
        }

        // Keys are checked in array order, so with duplicate keys the first entry wins, and an
        // unknown key throws.
        throw new Exception("Couldn't find card with key " + key);
    }

    public Card GetRandomCard()
    {
        var card = MathUtility.SelectRandomValue(cards);
        return pool.GetObject(card.card);
    }

    private void GenerateCards(int pregeneratedCardsAmount)
    {
        var array = new Card[pregeneratedCardsAmount];
        for (int i = 0; i < pregeneratedCardsAmount; i++)
        {
            var card = GetRandomCard();
            array[i] = card;
        }

        // Freeing starts only after every card is fetched, so all 256 are held at the same moment.
        for (int i = 0; i < pregeneratedCardsAmount; i++)
        {
            array[i].Free();
        }
    }
}
