// The scenes and prefabs that the Unity editor would hold, built as objects with the fields a scene sets.
using UnityEngine;

public static class Scenes
{
    public static void Register()
    {
        Player.RegisterScene("CardTest", CardTest);
    }

    private static void CardTest()
    {
        GameObject go = new GameObject("Card");
        PlayingCard card = go.AddComponent<PlayingCard>();
        card.Sprite = go.AddComponent<tk2dSprite>();
        card.FaceSprite = "card_ace_spades";
        card.BackSprite = "card_back";
        go.AddComponent<CardTest>().Card = card;
    }
}
