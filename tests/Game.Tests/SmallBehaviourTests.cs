/*
 * Exercises single components with no game config loaded: the card flip, the barrel's wrap, the
 * screen shake and the symbol background effect. Player.Reset before each test clears the
 * simulated player's state. The assembly attribute below turns off parallel tests, because tests
 * in all these classes share static state such as Player and the game's singletons.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SmallBehaviourTests
{
    public SmallBehaviourTests()
    {
        Player.Reset();
        Scenes.Register();
    }

    [Fact]
    public void CardTestStartsFaceDownAndFlipsFaceUpAfterFiveSeconds()
    {
        Player.LoadScene("CardTest");
        // The card is face down right after loading.
        Assert.Contains("sprite Card: card_back", Player.Look());

        Player.Gui("Flip");
        // At 4.5 seconds the face sprite already shows while FaceUp is still false; by 5.5 seconds
        // it is true and the scale is back to 1.
        Player.Wait(4.5f);
        PlayingCard card = (PlayingCard)Object.FindObjectOfType(typeof(PlayingCard));
        Assert.False(card.FaceUp);
        Assert.Contains("sprite Card: card_ace_spades", Player.Look());

        Player.Wait(1f);
        Assert.True(card.FaceUp);
        Assert.Equal(new Vector3(1f, 1f, 1f), card.transform.localScale);
    }

    [Theory]
    [InlineData(true, -1999f, 2000f)]
    [InlineData(false, 1999f, -2000f)]
    public void MovingBarrelWrapsToTheOppositeEdgePast2000(bool left, float start, float wrapped)
    {
        MovingBarrel barrel = new GameObject("Barrel").AddComponent<MovingBarrel>();
        barrel.Moving = true;
        barrel.LeftDirection = left;
        barrel.transform.position = new Vector3(start, 5f, 0f);

        // One frame: moving left from -1999 goes past -2000 and lands on 2000; moving right from
        // 1999 lands on -2000.
        Player.Frame();

        Assert.Equal(new Vector3(wrapped, 5f, 0f), barrel.transform.position);
    }

    [Fact]
    public void ShakeMovesTheScreenAndReturnsItToItsStartPosition()
    {
        ScreenBehavior screen = new GameObject("Screen").AddComponent<ScreenBehavior>();
        screen.transform.position = new Vector3(5f, 5f, 0f);

        screen.Shake(0.5f);
        // The screen is still at 0.4 seconds, has moved at 0.65, and is back exactly at its start
        // by 1.05.
        Player.Wait(0.4f);
        Assert.Equal(new Vector3(5f, 5f, 0f), screen.transform.position);
        Player.Wait(0.25f);
        Assert.NotEqual(new Vector3(5f, 5f, 0f), screen.transform.position);

        Player.Wait(0.4f);
        Assert.Equal(new Vector3(5f, 5f, 0f), screen.transform.position);
    }

    private static SymbolBGEffect NewEffect(out tk2dSprite sprite)
    {
        GameObject root = new GameObject("SymbolBG");
        GameObject child = new GameObject("Glow");
        child.transform.parent = root.transform;
        sprite = child.AddComponent<tk2dSprite>();
        // The effect sits on the parent, while the sprite and animator it drives sit on the child;
        // the parent starts inactive.
        SymbolBGEffect effect = root.AddComponent<SymbolBGEffect>();
        effect.Animation = child.AddComponent<tk2dSpriteAnimator>();
        root.SetActive(false);
        return effect;
    }

    [Fact]
    public void SymbolBGEffectFadesInHoldsAndFadesOutToInactive()
    {
        SymbolBGEffect effect = NewEffect(out tk2dSprite sprite);

        // Display activates the object, sets the sprite's y scale to -1 and starts at alpha 0.
        effect.Display(1f, false, "glow");
        Assert.True(effect.gameObject.activeSelf);
        Assert.Equal(new Vector3(1f, -1f, 1f), sprite.scale);
        Assert.Equal(0f, sprite.color.a);

        // Alpha reaches 1 by 0.25 seconds, holds through 0.75, and is back at 0 with the object
        // inactive by 1.05.
        Player.Wait(0.25f);
        Assert.Equal(1f, sprite.color.a);
        Player.Wait(0.5f);
        Assert.Equal(1f, sprite.color.a);
        Assert.True(effect.gameObject.activeSelf);

        Player.Wait(0.3f);
        Assert.Equal(0f, sprite.color.a);
        Assert.False(effect.gameObject.activeSelf);
    }

    [Fact]
    public void SymbolBGEffectWithNoAnimationNameLeavesTheObjectUntouched()
    {
        SymbolBGEffect effect = NewEffect(out tk2dSprite sprite);
        sprite.color = new Color(1f, 1f, 1f, 0.5f);

        // With an empty name the object is not activated, and the sprite's alpha stays 0.5.
        effect.Display(1f, true, "");
        Player.Wait(1f);

        Assert.False(effect.gameObject.activeSelf);
        Assert.Equal(0.5f, sprite.color.a);
    }
}
