/*
 * Exercises helper components built on bare GameObjects, apart from the game scene: RectTransform
 * visibility from a camera, the sprite packer's info naming, sizing and sorting, a delayed float
 * tween, a slider box and a touch look pad driven through its EventTrigger. Wait and StandIn.Frame
 * run the frames that the tween and the pad need to advance.
 */
using System.Collections.Generic;
using DG.Tweening;
using Fendanor.Framework.Helpers;
using SimpleSpritePacker;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class HelperTests : GameTest
{
    [Fact]
    public void ARectIsVisibleWhenACornerIsOnScreenAndFullyWhenAllAre()
    {
        var camera = new GameObject("camera").AddComponent<Camera>();
        var rect = new GameObject("rect", typeof(RectTransform)).GetComponent<RectTransform>();
        rect.sizeDelta = new Vector2(2, 2);
        rect.position = new Vector3(0, 0, 10);
        Assert.True(rect.IsFullyVisibleFrom(camera));
        // At x 3.25 the rect spans 2.25 to 4.25, so some corners are on screen and some are not.
        rect.position = new Vector3(3.25f, 0, 10);
        Assert.True(rect.IsVisibleFrom(camera));
        Assert.False(rect.IsFullyVisibleFrom(camera));
        rect.position = new Vector3(20, 0, 10);
        Assert.False(rect.IsVisibleFrom(camera));
    }

    [Fact]
    public void SpriteInfoTakesNameAndSizeFromTheSpriteOrItsSourceAndSortsByName()
    {
        var texture = new Texture2D(64, 32, TextureFormat.RGB24, false) { name = "b_texture" };
        var sprite = Sprite.Create(texture, new Rect(0, 0, 16, 8), new Vector2(0.5f, 0.5f), 100);
        sprite.name = "a_sprite";
        var fromTexture = new SPSpriteInfo { source = texture };
        var packed = new SPSpriteInfo { targetSprite = sprite };
        Assert.Equal("b_texture", fromTexture.name);
        // A texture source gives the texture's 64 × 32; a sprite source gives its rect, 16 × 8.
        Assert.Equal(new Vector2(64, 32), fromTexture.sizeForComparison);
        Assert.Equal(new Vector2(16, 8), new SPSpriteInfo { source = sprite }.sizeForComparison);
        Assert.Equal("a_sprite", packed.name);
        Assert.Equal(new Vector2(16, 8), packed.sizeForComparison);
        Assert.Equal(string.Empty, new SPSpriteInfo().name);
        var list = new List<SPSpriteInfo> { fromTexture, packed };
        // Sorting goes by name, so a_sprite comes before b_texture.
        list.Sort();
        Assert.Same(packed, list[0]);
    }

    [Fact]
    public void FloatTweenKeepsTheValueUntilItsDelayHasPassedThenReachesTheEnd()
    {
        var value = new FloatExtensions { floatVariable = 2 };
        Tween tween;
        // Tweens from 2 to 10 over 1 s after a 0.5 s delay, linearly.
        value.To(10, 1, "id", 0.5f, Ease.Linear, out tween);
        Wait(0.45f);
        Assert.Equal(2, value.floatVariable);
        Wait(0.55f);
        // At 1.0 s the tween is half done: 2 + 8 × 0.5 = 6.
        Assert.InRange(value.floatVariable, 5.5f, 6.5f);
        Wait(0.6f);
        Assert.Equal(10, value.floatVariable);
    }

    [Fact]
    public void SlideBoxShowsTheSliderValueAndReportsItOnlyOnUpdate()
    {
        var box = new GameObject("box").AddComponent<SlideBox>();
        var text = new GameObject("text").AddComponent<Text>();
        var slider = new GameObject("slider").AddComponent<Slider>();
        // Raised first because the slider clamps to min..max; with the default max of 1, setting 7
        // would give 1.
        slider.maxValue = 10;
        // Scene.Set writes the box's text and slider fields by name.
        Scene.Set(box, "text", text);
        Scene.Set(box, "slider", slider);
        float reported = -1;
        box.onEvent += v => reported = v;
        box.InitSlider(4);
        Assert.Equal("4", text.text);
        // InitSlider only shows the value; onEvent stays silent until UpdateText.
        Assert.Equal(-1, reported);
        slider.value = 7;
        box.UpdateText();
        Assert.Equal("7", text.text);
        Assert.Equal(7, reported);
    }

    [Fact]
    public void LookPadGivesTheDragOfTheFrameOnlyWhenEnabledAndPressed()
    {
        var pad = new GameObject("pad").AddComponent<LookPad>();
        StandIn.Frame();
        var trigger = pad.GetComponent<EventTrigger>();
        trigger.OnPointerDown(new PointerEventData { position = new Vector2(100, 100) });
        // Presses are ignored while IsEnabled is false.
        Assert.False(pad.IsPressed());
        pad.IsEnabled = true;
        trigger.OnPointerDown(new PointerEventData { position = new Vector2(100, 100) });
        trigger.OnDrag(new PointerEventData { position = new Vector2(112, 95) });
        Assert.True(pad.IsPressed());
        // (112, 95) − (100, 100) = (12, −5); the next frame resets it to zero.
        Assert.Equal(new Vector2(12, -5), pad.LookInput());
        StandIn.Frame();
        Assert.Equal(Vector2.zero, pad.LookInput());
        trigger.OnEndDrag(new PointerEventData());
        trigger.OnPointerUp(new PointerEventData());
        Assert.False(pad.IsPressed());
        Assert.Equal(Vector2.zero, pad.LookInput());

        // A tap: press and release with no drag.
        trigger.OnPointerDown(new PointerEventData { position = new Vector2(100, 100) });
        trigger.OnPointerUp(new PointerEventData());
        // A press released without any drag also ends unpressed.
        Assert.False(pad.IsPressed());
    }
}
